/*
 * Compares a current array with a previous one, returning the items of the first not matched in
 * the second as additions and the leftover items of the second as removals; the result is true
 * only when both lists are empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FinalBuilderServer.Notification
{
    internal static class ArrayUtilities
    {
        internal static bool CompareArrays<T>(T[] arrayA, T[] arrayB, out T[] additions, out T[] removals)
        {
            // Starts as a copy of arrayB, and each matched item of arrayA removes one occurrence.
            // Example: A = [1, 2] and B = [2, 3] leave [3] here and make 1 an addition.
            List<T> differenceSet = new List<T>();
            if (arrayB != null)
            {
                differenceSet.AddRange(arrayB);
            }

            List<T> additionList = new List<T>();
            List<T> removalList = new List<T>();

            if (arrayA != null)
            {
                //Get what's been added
                foreach (T item in arrayA)
                {
                    if (item == null)
                    {
                        //Nulls can't be compared
                        continue;
                    }
                    else if (differenceSet.Contains(item))
                    {
                        differenceSet.Remove(item);
                    }
                    else
                    {
                        additionList.Add(item);
                    }
                }
                //Everything else is a removal
                foreach (T item in differenceSet)
                {
                    // A leftover counts as a removal only if arrayA has no equal item at all, so
                    // for A = [x] and B = [x, x] nothing is reported.
                    if (!Array.Exists(arrayA, otherItem => item.Equals(otherItem))) { removalList.Add(item); }
                }
            }
            else if (arrayB != null)
            {
                //If there is no current set then everything is a removal
                removalList.AddRange(arrayB);
            }

            additions = additionList.ToArray();
            removals = removalList.ToArray();

            return additions.Length == 0 && removals.Length == 0;
        }
    }
}
