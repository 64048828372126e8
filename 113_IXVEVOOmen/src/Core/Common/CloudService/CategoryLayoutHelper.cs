/*
 * Assigns grid cells in place to a list of deal items for two fixed layouts on a four-column grid.
 * Both methods place the first five items in rows 0 and 1 as one 2x2 tile and four 1x1 tiles. Any
 * later items flow left to right as 1x1 cells from row 2, wrapping after every fourth column.
 * Results are written into each item's DealsItemPosition, and a null list is left alone.
 */
using System.Collections.Generic;

namespace IXVEVO.Omen.Core.Common.CloudService
{
    public class CategoryLayoutHelper
    {
        /// <summary>
        /// The large tile sits on the left, covering columns 0-1 and rows 0-1, and the four small
        /// tiles fill columns 2 and 3.
        /// </summary>
        public static void InitLayout2(List<DealsContentItem> promotions)
        {
            int mColumnCount = 4;
            if (promotions != null)
            {
                int column = 0;
                int row = 0;
                for (int i = 0; i < promotions.Count; i++)
                {
                    var dealsContentItem = promotions[i];
                    if (i < 5)
                    {
                        switch (i)
                        {
                            case 0:
                                // column and row are still 0 here because they only advance in the
                                // else branch, so this tile always lands at (0,0).
                                dealsContentItem.DealsItemPosition.UpdatePosition(column, row, w: 2, h: 2);
                                break;
                            case 1:
                                dealsContentItem.DealsItemPosition.UpdatePosition(2, 0, w: 1, h: 1);
                                break;
                            case 2:
                                dealsContentItem.DealsItemPosition.UpdatePosition(2, 1, w: 1, h: 1);
                                break;

                            case 3:
                                dealsContentItem.DealsItemPosition.UpdatePosition(3, 0, w: 1, h: 1);
                                break;
                            case 4:
                                dealsContentItem.DealsItemPosition.UpdatePosition(3, 1, w: 1, h: 1);
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // Adding 2 to row skips the two rows taken by the first five items. For
                        // example, index 5 goes to (0,2), index 8 to (3,2), and index 9 wraps to
                        // (0,3).
                        dealsContentItem.DealsItemPosition.UpdatePosition(column, row + 2, w: 1, h: 1);

                        column++;
                        // Wrapping happens when column reaches 4, so no overflow cell ever gets a
                        // column above 3.
                        if (column == mColumnCount)
                        {
                            column = 0;
                            row++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This mirrors InitLayout2: the four small tiles fill columns 0 and 1, and the 2x2 tile
        /// sits at (2,0), covering columns 2-3.
        /// </summary>
        public static void InitLayout4(List<DealsContentItem> promotions)
        {
            int mColumnCount = 4;
            if (promotions != null)
            {
                int column = 0;
                int row = 0;
                for (int i = 0; i < promotions.Count; i++)
                {
                    var dealsContentItem = promotions[i];
                    if (i < 5)
                    {
                        switch (i)
                        {
                            case 0:
                                dealsContentItem.DealsItemPosition.UpdatePosition(0, 0, w: 1, h: 1);
                                break;
                            case 1:
                                dealsContentItem.DealsItemPosition.UpdatePosition(0, 1, w: 1, h: 1);
                                break;
                            case 2:
                                dealsContentItem.DealsItemPosition.UpdatePosition(1, 0, w: 1, h: 1);
                                break;
                            case 3:
                                dealsContentItem.DealsItemPosition.UpdatePosition(1, 1, w: 1, h: 1);
                                break;
                            case 4:
                                dealsContentItem.DealsItemPosition.UpdatePosition(2, 0, w: 2, h: 2);

                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // column and row are locals reset on each call, so overflow items here
                        // also start at (0,2), as in InitLayout2.
                        dealsContentItem.DealsItemPosition.UpdatePosition(column, row + 2, w: 1, h: 1);

                        column++;
                        if (column == mColumnCount)
                        {
                            column = 0;
                            row++;
                        }
                    }
                }
            }
        }
    }
}
