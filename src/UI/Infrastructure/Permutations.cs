using System;
using System.Collections;
using System.Collections.Generic;

namespace UI.Infrastructure
{
    public enum GenerateOption
    {
        WithoutRepetition
    }

    /// <summary>
    /// The orderings of a list, in lexicographic order from the ascending one. Items that compare
    /// equal count as the same, so each distinct ordering comes once.
    /// </summary>
    public class Permutations<T> : IEnumerable<IList<T>>
    {
        private readonly T[] values;

        public Permutations(IList<T> values, GenerateOption type)
        {
            this.values = new T[values.Count];
            values.CopyTo(this.values, 0);
        }

        public IEnumerator<IList<T>> GetEnumerator()
        {
            IComparer<T> comparer = Comparer<T>.Default;
            T[] current = (T[])this.values.Clone();
            Array.Sort(current, comparer);
            do
            {
                yield return (T[])current.Clone();
            }
            while (NextPermutation(current, comparer));
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private static bool NextPermutation(T[] current, IComparer<T> comparer)
        {
            int i = current.Length - 2;
            while (i >= 0 && comparer.Compare(current[i], current[i + 1]) >= 0)
            {
                i--;
            }
            if (i < 0)
            {
                return false;
            }
            int j = current.Length - 1;
            while (comparer.Compare(current[j], current[i]) <= 0)
            {
                j--;
            }
            T tmp = current[i];
            current[i] = current[j];
            current[j] = tmp;
            Array.Reverse(current, i + 1, current.Length - i - 1);
            return true;
        }
    }
}
