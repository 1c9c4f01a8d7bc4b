using UnityEngine;
using System.Collections.Generic;

namespace Paging
{
	/// <summary>
	/// A strip of PageElement pages under the child TransUnit2D, shown one at a time. Pages count
	/// from 1. A PagingElementCallBackInterface on a parent hears each move.
	/// </summary>
	public class PagingMain : MonoBehaviour
	{
		private TransUnit2D _trans;
		private List<PageElement> _pages = new List<PageElement>();
		private int _page = 1;

		/// <summary>
		/// Called once the pages are under the strip; shows page 1.
		/// </summary>
		public void SetupEnd()
		{
			_trans = GetComponentInChildren<TransUnit2D>();
			_pages.Clear();
			foreach(Transform child in _trans.transform)
			{
				PageElement page = child.GetComponent<PageElement>();
				if(page != null) _pages.Add(page);
			}
			_page = 1;
			_trans.SetPos(Vector2.zero);
		}

		public int GetPage(){ return _page; }

		public bool HasNext(){ return _page < _pages.Count; }

		public void Next()
		{
			if(HasNext()) MovePage(_page + 1);
		}

		public void Prev()
		{
			if(_page > 1) MovePage(_page - 1);
		}

		/// <summary>
		/// The strip moves left by the widths (100 pixels a unit) of the pages before a_page. A strip
		/// with no such page (one that was never set up) stays as it is.
		/// </summary>
		public void MovePage(int a_page)
		{
			if(_pages.Count < a_page) return;

			int before = _page;
			_page = a_page;

			float x = 0.0f;
			for(int i = 0; i < a_page - 1; i++)
			{
				x -= _pages[i]._width * 0.01f;
			}

			PagingElementCallBackInterface callback = GetComponentInParent<PagingElementCallBackInterface>();
			if(callback != null) callback.OnAnimationStart(before, a_page);
			_trans.SetPos(new Vector2(x, 0.0f));
			if(callback != null) callback.OnAnimationEnd(before, a_page);
		}
	}
}
