/*
 * Each nested command wraps a lineup edit as Do, Redo and Undo calls on TeamSelectManager or
 * HarfTimeEditManager. Undo either runs the same operation with its two sides reversed or restores
 * a snapshot taken when the command was built. Commands that snapshot must therefore be
 * constructed before their change is applied. The half-time swap also rewrites the manager's
 * change count and swap target before each replay, because its ExeSwapDeckChara takes only one
 * side and reads the other from the manager.
 */
using UnityEngine;
using System.Collections.Generic;
using static StdChara;
using static Deck2;


namespace Team
{
public class UndoRedoCommand
{


	/// <summary>スタメン交代コマンド</summary>
	public class SetDeckUndoRedo : ICommand
	{
		private TeamSelectManager _root	= null;

		private int  _deckNum		= -1;
		private int  _swapDeckNum	= -1;
		private bool _isBench		= false;
		private bool _swapIsBench	= false;

		/// <summary>コンストラクタ</summary>
		public SetDeckUndoRedo(
			TeamSelectManager root,
			int deck_num, bool is_bench,
			int swap_deck_num, bool swap_is_bench )
		{
			_root		 = root;
			_deckNum	 = deck_num;
			_swapDeckNum = swap_deck_num;
			_isBench	 = is_bench;
			_swapIsBench = swap_is_bench;
		}

		/// <summary>実行</summary>
		public void Do()
		{
			//情報交換（オブジェクトの入れ替えは行わないタイプ）
			_root.ExeSwapDeckChara( _deckNum, _isBench, _swapDeckNum, _swapIsBench );
		}

		/// <summary>やり直し</summary>
		public void Redo()
		{
			//カーソルを消す
			_root.ClearCursor();

			//実行
			Do();
		}

		/// <summary>取り消す</summary>
		public void Undo()
		{
			//カーソルを消す
			_root.ClearCursor();

			// Passes the same pair as Do with the two sides in reverse order. Like Redo, it clears
			// the cursor first, which Do does not.
			_root.ExeSwapDeckChara( _swapDeckNum, _swapIsBench, _deckNum, _isBench );
		}
	}//public class SetDeckUndoRedo : ICommand {

	public class ListInDeckUndoRedo : ICommand
	{
		private TeamSelectManager _root = null;
		private StdChara.CharaDataEx _charaData;
		private StdChara.CharaDataEx _undoCharaData;

		private int _posIndex;

		TeamSelectManager.POSITION_TYPE _selectPositionType;

		public ListInDeckUndoRedo( TeamSelectManager root, StdChara.CharaDataEx chara_data, int posIndex, TeamSelectManager.POSITION_TYPE type )
		{
			_root = root;
			_charaData			= chara_data;
			_posIndex			= posIndex;
			_selectPositionType = type;

			// Records the character currently at posIndex, so the command must be constructed
			// before Do replaces it.
			_undoCharaData = _root.GetDeckCharaDataFromPositionIndex( _posIndex );
		}

		public void Do()
		{
			//選手情報交換
			_root.ExeChangeDeckChara( _charaData, -1, _posIndex, _selectPositionType );

			//詳細パネル情報表示
			_root.ShowRightSelectedCharaDetail();
		}

		public void Redo()
		{
			Do();
		}

		public void Undo()
		{
			//操作前の選手情報に変更する
			_root.ExeChangeDeckChara( _undoCharaData, -1, _posIndex, _selectPositionType );

			//詳細パネル情報表示
			_root.ShowRightSelectedCharaDetail();
		}
	}//public class ListInDeckUndoRedo : ICommand {

	/// <summary>デッキ保存データの交換コマンド</summary>
	public class DeckCopyUndoRedo : ICommand
	{
		private TeamSelectManager _root			= null;

		private int		  _destDeckId		= -1;
		private DeckData  _srcDeck			= null;
		private DeckData  _prevDeck			= null;
		TeamSelectManager.POSITION_TYPE _selectPositionType;

		/// <summary>コンストラクタ</summary>
		public DeckCopyUndoRedo( TeamSelectManager root, int destDeckId, DeckData srcDeck, DeckData prevDeck )
		{
			_root		  = root;
			_destDeckId	  = destDeckId;
			_srcDeck	  = srcDeck;
			_prevDeck	  = prevDeck;
		}

		/// <summary>実行</summary>
		public void Do()
		{
			// Undo rewrites the same destination with _prevDeck, so that argument must hold the
			// destination's contents from before this copy. Only the reference given is kept.
			_root.ExeCopyDeckMain( _destDeckId, _srcDeck );
		}

		/// <summary>やり直し</summary>
		public void Redo()
		{
			//実行
			Do();
		}

		/// <summary>取り消す</summary>
		public void Undo()
		{
			_root.ExeCopyDeckMain( _destDeckId, _prevDeck );
		}

	}//public class DeckCopyUndoRedo : ICommand {

	/// <summary>メンバー自動編成コマンド</summary>
	public class AutoEdit : ICommand
	{
		private TeamSelectManager _root				= null;
		private int				  _editId			= -1;
		private DeckData		  _undoDeckData		= null;
		private List<int>		  _memberList		= null;

		/// <summary>コンストラクタ</summary>
		public AutoEdit( TeamSelectManager root, int edit_id, DeckData deck_data )
		{
			_root			= root;
			_editId			= edit_id;
			_undoDeckData	= new DeckData();
			_undoDeckData	= deck_data;
			// The member list is copied into a new list, so later changes to the deck's
			// _member_list do not alter what Undo restores.
			_memberList		= new List<int>( _undoDeckData._member_list );
		}

		/// <summary>実行</summary>
		public void Do()
		{
			//自動編成実行
			_root.ExeAutoDeck( _editId );
		}

		/// <summary>やり直し</summary>
		public void Redo()
		{
			//実行
			Do();
		}

		/// <summary>取り消す</summary>
		public void Undo()
		{
			//編成前に戻す
			_root.ExeUndoAutoDeck( _memberList );
		}
	}//public class AutoEdit : ICommand

	/// <summary>スタメン交代コマンド（HarfTime）</summary>
	public class SetDeckHarfTimeUndoRedo : ICommand
	{
		private HarfTimeEditManager _root	= null;

		private int  _deckNum		= -1;
		private int  _swapDeckNum	= -1;
		private bool _isBench		= false;
		private bool _swapIsBench	= false;

		private int _beforeCnt		= -1;
		private int _afterCnt		= -1;

		/// <summary>コンストラクタ</summary>
		public SetDeckHarfTimeUndoRedo(
			HarfTimeEditManager root,
			int deck_num, bool is_bench,
			int swap_deck_num, bool swap_is_bench,
			int before_cnt, int after_cht )
		{
			_root		 = root;
			_deckNum	 = deck_num;
			_swapDeckNum = swap_deck_num;
			_isBench	 = is_bench;
			_swapIsBench = swap_is_bench;
			_beforeCnt	= before_cnt;
			_afterCnt	= after_cht;
		}

		/// <summary>実行</summary>
		public void Do()
		{
			//情報交換（オブジェクトの入れ替えは行わないタイプ）
			_root.ExeSwapDeckChara( _deckNum, _isBench, false );
		}

		/// <summary>やり直し</summary>
		public void Redo()
		{
			//カウント変更
			_root.SetChangeCnt( _afterCnt );
			//スワップファンクションで使う情報も変更
			_root.SetSwapDeckNum( _swapDeckNum );
			// Redo restores the post-change count and points the swap target at the second side,
			// then Do swaps from the first side.
			_root.SetSwapBenchFlg( _swapIsBench );

			//実行
			Do();

			_root.SetSelectDetail();
		}

		/// <summary>取り消す</summary>
		public void Undo()
		{	
			//カウント変更
			_root.SetChangeCnt( _beforeCnt );
			//スワップファンクションで使う情報も変更
			_root.SetSwapDeckNum( _deckNum );
			_root.SetSwapBenchFlg( _isBench );
			// The target becomes the first side and the swap starts from the second, reversing the
			// roles Redo uses. The third argument is true here and false in Do.
			_root.ExeSwapDeckChara( _swapDeckNum, _swapIsBench, true );

			// Both Redo and Undo refresh the selection detail after swapping.
			_root.SetSelectDetail();
		}
	}//public class SetDeckHarfTimeUndoRedo : ICommand {

	/// <summary>スタメン初期化コマンド</summary>
	public class HarfTimeResetDeck : ICommand
	{
		private HarfTimeEditManager _root	= null;

		private List<CharaDataEx> _undoDeckData	= null;
		private List<CharaDataEx> _undoBenchData = null;
		private int _beforeCnt					= -1;
		private List<bool> _changeFlgList		= null;

		/// <summary>コンストラクタ</summary>
		public HarfTimeResetDeck( HarfTimeEditManager root,
			List<CharaDataEx> deck_data, List<CharaDataEx> bench_data, int before_cnt, List<bool> change_flg_list )
		{
			_root = root;
			// Copies of the lists are stored, so changes the manager later makes to its own lists
			// leave the undo snapshot unchanged.
			_undoDeckData = new List<CharaDataEx>( deck_data );
			_undoBenchData = new List<CharaDataEx>( bench_data );
			_beforeCnt = before_cnt;
			_changeFlgList = new List<bool>( change_flg_list );
		}

		/// <summary>実行</summary>
		public void Do()
		{
			// Redo runs the same reset again, while Undo hands back the deck, bench, change count
			// and change flags saved at construction.
			_root.ExeResetDeckData();
		}

		/// <summary>やり直し</summary>
		public void Redo()
		{
			Do();
		}

		/// <summary>取り消す</summary>
		public void Undo()
		{	
			//編成前に戻す
			_root.ExeUndoResetDeck( _undoDeckData, _undoBenchData, _beforeCnt, _changeFlgList );
		}
	}//public class HarfTimeResetDeck : ICommand {
}

}
