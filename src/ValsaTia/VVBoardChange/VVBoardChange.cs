/*
 * Shows a set of boards as pages of selection buttons. Init records how many buttons exist and
 * wires the previous and next buttons. SetData must come after Init: it copies the boards into a
 * list sorted by descending board number, divides by the button count to get the page count, then
 * shows page 0. SetPage fills each button from its slice of the list and marks the button whose
 * board matches the selected number.
 */
using System.Collections.Generic;
using UnityEngine;
using GameLib;

namespace ValsaTia.VVBoardChange {
	public class VVBoardChange : MonoBehaviour {

		/// <summary>
		/// 探索
		/// </summary>
		private List<VVBMasterData> _boardList;

		/// <summary>
		/// 盤面選択ボタン
		/// </summary>
		[SerializeField]
		private VVBoardChangeBtn[] _boardBtns;

		[SerializeField]
		private ButtonAction _next;

		[SerializeField]
		private ButtonAction _prev;

		private int _nowPage;

		private int _pageNum;

		private int _boardBtnNum;

		private int _selectBoardNumber;

		ValsaTiaManager _manager;



		/// <summary>
		/// 初期化
		/// </summary>
		internal void Init(ValsaTiaManager manager) {

			// The bounds checks stop the arrows from paging past the last or first page.
			_next.AddActionFunction2((aBtn)=>{
				if (this._nowPage < this._pageNum - 1) {
					this.SetPage(this._nowPage + 1);
				}
			});

			_prev.AddActionFunction2((aBtn)=>{
				if (this._nowPage > 0) {
					this.SetPage(this._nowPage - 1);
				}
			});

			this._boardBtnNum = this._boardBtns.Length;

			// 内容設定
			for (int i = 0; i < this._boardBtnNum; i++) {
				var vVBoardChangeBtn = this._boardBtns[i];
				vVBoardChangeBtn.Init(manager);
			}
			this._manager = manager;
		}

		/// <summary>
		/// データ取得
		/// </summary>
		internal void SetData(Dictionary<int, VVBMasterData> boardList,int boardNumber) {

			this._boardList = new List<VVBMasterData>();

			foreach (var id in boardList.Keys) {
				this._boardList.Add(boardList[id]);
			}

			// Orders the boards from the highest board number to the lowest.
			this._boardList.Sort(
				(x,y)=>{
					if(x._boardNumber < y._boardNumber) {
						return 1;
					}
					return -1;
				}
			);

			// ページ数更新
			_pageNum = (_boardList.Count + (_boardBtnNum - 1)) / _boardBtnNum;
			_selectBoardNumber = boardNumber;

			// With 7 boards and 3 buttons the page count above is (7 + 2) / 3 = 3, and page 0
			// shows the boards at indices 0 to 2.
			this.SetPage(0);
		}

		/// <summary>
		/// 盤面選択状態指定
		/// </summary>
		internal void SetSelect(int boardNumber) {
			this._selectBoardNumber = boardNumber;
			// Redraws the current page so the selection mark moves without changing the page.
			this.SetPage(this._nowPage);
		}

		/// <summary>
		/// ページ更新
		/// </summary>
		public void SetPage(int page) {
			// With exactly one board every button and both arrows are hidden.
			if (this._boardList.Count == 1) {
				//　盤面全部非表示
				for (int i = 0; i < this._boardBtnNum; i++) {
					var vVBoardChangeBtn = this._boardBtns[i];
					vVBoardChangeBtn.gameObject.SetActive(false);
				}
				_prev.gameObject.SetActive(false);
				_next.gameObject.SetActive(false);
			} else {

				// ページ開始インデックス
				int startIndex = this._boardBtnNum * page;

				// 内容設定
				for (int i = 0; i < this._boardBtnNum; i++) {
					var targetIndex = startIndex + i;

					var vVBoardChangeBtn = this._boardBtns[i];
					// Buttons past the end of the list are hidden, e.g. with 7 boards page 2 fills
					// only the first of three buttons.
					if (targetIndex >= this._boardList.Count) {
						vVBoardChangeBtn.gameObject.SetActive(false);
					} else {
						vVBoardChangeBtn.gameObject.SetActive(true);
						vVBoardChangeBtn.SetBoardData(this._boardList[targetIndex]);

						// 選択表示用
						if (this._selectBoardNumber == this._boardList[targetIndex]._boardNumber) {
							vVBoardChangeBtn.SetSelect(true);
						}else {
							vVBoardChangeBtn.SetSelect(false);
						}


					}

				}

				if (this._pageNum > 1) {

					this._prev.gameObject.SetActive(true);
					this._next.gameObject.SetActive(true);

					if (page <= 0) {
						this._next._invalid_flg = false;
					}else {
						this._next._invalid_flg = true;
					}						

					if (page >= this._pageNum - 1) {
						this._next._invalid_flg = false;
					}else {
						this._next._invalid_flg = true;
					}						
				} else {
					this._prev.gameObject.SetActive(false);
					this._next.gameObject.SetActive(false);
				}


			}

			// The page is stored after drawing, and the arrow handlers read it to step to the next
			// page.
			this._nowPage = page;
		}
	}
}
