/*
 * Filters and sorts the training menus owned by the player. ExeSort picks an IFilter for the
 * chosen FILTER and copies the matching containers into a new list. It then sorts that list with
 * the IComparer for the chosen SORT. Every comparer orders by one primary key (level, type or get
 * time) and breaks ties with the other two keys, always ascending. GetSortString gives the label
 * shown for each SORT value.
 */
using System.Collections.Generic;
using GameLib.TrainingData;

namespace GameLib.TrainingData
{
	public class SortFilter
	{
		/// <summary>
		/// Each value has a matching comparer class below, and a label in GetSortString.
		/// </summary>
		public enum SORT
		{
			GET_TIME_ASC,
			GET_TIME_DESC,
			TYPE_ASC,
			TYPE_DESC,
			LV_ASC,
			LV_DESC,
		};

		/// <summary>
		/// Each value except NONE keeps only menus whose matching stat in the master data is
		/// positive.
		/// </summary>
		public enum FILTER
		{
			NONE,
			SHOOT,
			DRIBBLE,
			PASS,
			DEFENSE,
		};

		public SortFilter()
		{
		}

		/// <summary>
		/// A value outside the switch returns the empty string.
		/// </summary>
		public static string GetSortString(SORT a_sort)
		{
			string ret = string.Empty;
			switch (a_sort) {
			case SORT.GET_TIME_ASC:	ret = "入手順[古い]"; break;
			case SORT.GET_TIME_DESC: ret = "入手順[新しい]"; break;
			case SORT.TYPE_ASC:	ret = "種類[▲]"; break;
			case SORT.TYPE_DESC:	ret = "種類[▼]"; break;
			case SORT.LV_ASC:	ret = "レベル[▲]"; break;
			case SORT.LV_DESC:	ret = "レベル[▼]"; break;
			}

			return ret;
		}

		/// <summary>
		/// Returns a new list; the order of the caller's list is not changed, though the containers
		/// themselves are shared.
		/// </summary>
		public static List<TrainingMenuContainer> ExeSort(SORT a_sort, FILTER a_filter, List<TrainingMenuContainer> menuList)
		{
			List<TrainingMenuContainer> retList = new List<TrainingMenuContainer>();
			IFilter useFilter = null;

			// NONE uses DummyFilter, which keeps every container.
			switch (a_filter) {
			case FILTER.NONE:
				useFilter = new DummyFilter();
				break;
			case FILTER.SHOOT:
				useFilter = new ShootFilter();
				break;
			case FILTER.DRIBBLE:
				useFilter = new DribbleFilter();
				break;
			case FILTER.DEFENSE:
				useFilter = new DeffenseFilter();
				break;
			case FILTER.PASS:
				useFilter = new PassFilter();
				break;
			}

			// Filtering runs first so that the sort only handles the entries that will be
			// returned.
			for (int i = 0; i < menuList.Count; i++) {
				if (useFilter.passFitler(menuList[i])) {
					retList.Add(menuList[i]);
				}
			}

			IComparer<TrainingMenuContainer> useSort = null;

			switch (a_sort) {
			case SORT.GET_TIME_ASC:
				useSort = new GetTimeAscSort();
				break;
			case SORT.GET_TIME_DESC:
				useSort = new GetTimeDescSort();
				break;
			case SORT.TYPE_ASC:
				useSort = new TypeAscSort();
				break;
			case SORT.TYPE_DESC:
				useSort = new TypeDescSort();
				break;
			case SORT.LV_ASC:
				useSort = new LvAscSort();
				break;
			case SORT.LV_DESC:
				useSort = new LvDescSort();
				break;
			}

			// List.Sort is not stable, so only entries equal on all three keys may come out in
			// either order.
			retList.Sort(useSort);
			return retList;
		}

		private interface IFilter
		{
			bool passFitler(TrainingMenuContainer a);
		}

		private class SortBase
		{
			public SortBase()
			{
			}

			/// <summary>
			/// The three ascending key comparisons that every comparer builds on. Level and type
			/// come from the master data; get time comes from the user data.
			/// </summary>
			protected static int LvAsc(TrainingMenuContainer a, TrainingMenuContainer b)
			{
				if (a._masterData._sort_lv < b._masterData._sort_lv) {
					return -1;
				} else if (a._masterData._sort_lv > b._masterData._sort_lv) {
					return 1;
				}
				return 0;
			}

			protected static int TypeAsc(TrainingMenuContainer a, TrainingMenuContainer b)
			{
				if (a._masterData._sort_type < b._masterData._sort_type) {
					return -1;
				} else if(a._masterData._sort_type > b._masterData._sort_type) {
					return 1;
				}
				return 0;
			}

			protected static int GetTimeAsc(TrainingMenuContainer a, TrainingMenuContainer b)
			{
				if (a._userData._get_time < b._userData._get_time) {
					return -1;
				} else if (a._userData._get_time > b._userData._get_time) {
					return 1;
				}
				return 0;
			}
		}

		private class LvAscSort : SortBase, IComparer<TrainingMenuContainer>
		{
			public LvAscSort()
			{
			}

			/// <summary>
			/// For example, two Lv 3 menus of types 2 and 1 sort by type, so type 1 comes first. If
			/// the types also match, the one obtained earlier comes first.
			/// </summary>
			public int Compare(TrainingMenuContainer a, TrainingMenuContainer b)
			{
				int ret = LvAsc(a, b);
				if (ret != 0) {
					return ret;
				}

				ret = TypeAsc(a, b);
				if (ret != 0) {
					return ret;
				}

				return GetTimeAsc(a, b);
			}
		}

		private class LvDescSort : SortBase, IComparer<TrainingMenuContainer> {
			public LvDescSort()
			{
			}

			public int Compare(TrainingMenuContainer a, TrainingMenuContainer b)
			{
				// Only the primary key is negated; the tie-breakers stay ascending. So among
				// equal-level menus, lower types still come first.
				int ret = -LvAsc(a, b);
				if (ret != 0) {
					return ret;
				}
				
				ret = TypeAsc(a, b);
				if (ret != 0) {
					return ret;
				}
				
				return GetTimeAsc(a, b);
			}
		}

		private class TypeAscSort : SortBase, IComparer<TrainingMenuContainer>
		{
			public TypeAscSort()
			{
			}

			public int Compare(TrainingMenuContainer a, TrainingMenuContainer b)
			{
				int ret = TypeAsc(a, b);
				if (ret != 0) {
					return ret;
				}
				
				ret = LvAsc(a, b);
				if (ret != 0) {
					return ret;
				}

				return GetTimeAsc(a, b);
			}
		}

		private class TypeDescSort : SortBase, IComparer<TrainingMenuContainer> {
			public TypeDescSort()
			{
			}
			
			public int Compare(TrainingMenuContainer a, TrainingMenuContainer b)
			{
				// Descending by type, then ascending by level and get time.
				int ret = -TypeAsc(a, b);
				if (ret != 0) {
					return ret;
				}
				
				ret = LvAsc(a, b);
				if (ret != 0) {
					return ret;
				}

				return GetTimeAsc(a, b);
			}
		}

		private class GetTimeAscSort : SortBase, IComparer<TrainingMenuContainer>
		{
			public GetTimeAscSort()
			{
			}

			public int Compare(TrainingMenuContainer a, TrainingMenuContainer b)
			{
				// Same-time menus fall back to level and then type.
				int ret = GetTimeAsc(a, b);
				if (ret != 0) {
					return ret;
				}
				
				ret = LvAsc(a, b);
				if (ret != 0) {
					return ret;
				}

				return TypeAsc(a, b);
			}
		}

		private class GetTimeDescSort : SortBase, IComparer<TrainingMenuContainer>
		{
			public GetTimeDescSort()
			{
			}
			
			public int Compare(TrainingMenuContainer a, TrainingMenuContainer b)
			{
				// Newest first; for equal times, the lower level comes first.
				int ret = -GetTimeAsc(a, b);
				if (ret != 0) {
					return ret;
				}
				
				ret = LvAsc(a, b);
				if (ret != 0) {
					return ret;
				}
				
				return TypeAsc(a, b);
			}
		}

		private class DummyFilter : IFilter
		{
			public DummyFilter()
			{
			}
			
			/// <summary>
			/// Used for FILTER.NONE, so the filter step copies the whole list.
			/// </summary>
			public bool passFitler(TrainingMenuContainer a)
			{
				return true;
			}
		}

		private class ShootFilter : IFilter
		{
			public ShootFilter()
			{
			}
			
			public bool passFitler(TrainingMenuContainer a)
			{
				// A shoot value of zero or below excludes the menu.
				if (a._masterData._shoot > 0) {
					return true;
				}
				return false;
			}
		}

		private class DribbleFilter : IFilter
		{
			public DribbleFilter()
			{
			}
			
			public bool passFitler(TrainingMenuContainer a)
			{
				if (a._masterData._dribble > 0) {
					return true;
				}
				return false;
			}
		}

		private class PassFilter : IFilter
		{
			public PassFilter()
			{
			}
			
			public bool passFitler(TrainingMenuContainer a)
			{
				if (a._masterData._pass > 0) {
					return true;
				}
				return false;
			}
		}
		private class DeffenseFilter : IFilter
		{
			public DeffenseFilter()
			{
			}
			
			public bool passFitler(TrainingMenuContainer a)
			{
				if (a._masterData._technic > 0) {
					return true;
				}
				return false;
			}
		}
	}
}
