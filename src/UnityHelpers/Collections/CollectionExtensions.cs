/*
 * Picks random elements from an array with Unity's random generator: either one element or a set
 * at distinct positions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityHelpers.Collections
{
    public static class CollectionExtensions
    {
        public static T[] GetRandomElements<T>(this T[] elementsVariations, int variations) where T : class
        {
            // Null input or a non-positive count gives an empty array.
            if (elementsVariations == null || variations <= 0)
            {
                return new T[0];
            }

            List<T> randomElements = new List<T>();
            // Asking for the whole array or more returns all elements in their original order.
            if (variations >= elementsVariations.Length)
            {
                randomElements.AddRange(elementsVariations);
                return randomElements.ToArray();
            }

            List<int> randomIndexes = new List<int>();
            for (int i = 0; i < variations; i++)
            {
                int elementIndex = UnityEngine.Random.Range(0, elementsVariations.Length);
                // A repeated index is replaced by the first unused one found probing forward with
                // wrap-around; e.g. length 5 with 2 taken, another roll of 2 becomes 3 if 3 is
                // free. Fewer than length indexes are taken at this point, so a free one always
                // exists and the result has exactly variations distinct indexes.
                if (randomIndexes.Contains(elementIndex))
                {
                    int potentialElementIndex = elementIndex + 1;
                    for (int j = potentialElementIndex; j < potentialElementIndex + elementsVariations.Length; j++)
                    {
                        int potentialElementIndex2 = j % elementsVariations.Length;
                        if (!randomIndexes.Contains(potentialElementIndex2))
                        {
                            elementIndex = potentialElementIndex2;
                            break;
                        }
                    }

                    if (randomIndexes.Contains(elementIndex))
                    {
                        continue;
                    }
                }

                randomIndexes.Add(elementIndex);
                randomElements.Add(elementsVariations[elementIndex]);
            }

            return randomElements.ToArray();
        }

        public static T GetRandomElement<T>(this T[] elementsVariations) where T : class
        {
            // Null or empty arrays give null; otherwise any index is equally likely.
            if (elementsVariations == null || elementsVariations.Length == 0)
            {
                return null;
            }

            return elementsVariations[Random.Range(0, elementsVariations.Length)];
        }
    }
}
