namespace IXVEVO.Omen.Features.Services.Gallery.Common.Utility
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;

	public static class CustomExtensions
	{
		/// <summary>
		/// Reorders in place via Move so bound views stay in step. Descending reverses a stable
		/// ascending sort, so equal keys come out in reverse original order.
		/// </summary>
		public static void Sort<TSource, TKey>(this ObservableCollection<TSource> collection, Func<TSource, TKey> keySelector, bool descendingOrder = false)
		{
			List<TSource> sortedList = collection.OrderBy(keySelector).ToList(); // Sorts and then converts the sorted collection to a List

			if (descendingOrder)
			{
				sortedList.Reverse(); // Reverses the sorted List for descending order sorting
			}

			for (int k = 0; k < sortedList.Count; k++) // sort
			{
				collection.Move(collection.Skip(k).ToList().IndexOf(sortedList[k]) + k, k);
			}
		}
	}
}
