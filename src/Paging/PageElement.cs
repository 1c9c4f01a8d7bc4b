using UnityEngine;

namespace Paging
{
	/// <summary>
	/// One page of a PagingMain strip; the size is in pixels.
	/// </summary>
	public class PageElement : MonoBehaviour
	{
		public int _width;
		public int _height;
	}
}
