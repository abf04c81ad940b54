using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DanteUi.Helper
{
    public class WpfUtil
    {
        public delegate bool Equals<S, D>(S s, D d);

        /// <summary>
        /// Compares src with dst without changing either: adds gets the src items that no dst item
        /// matches, dels the dst items that no src item matches. Returns true when either is not
        /// empty.
        /// </summary>
        public static bool UpdateTo<T>(IEnumerable<T> src, IEnumerable<T> dst, out ObservableCollection<T> adds,
                                       out ObservableCollection<T> dels, Equals<T, T> equals)
        {
            adds = new ObservableCollection<T>(src.Where(s => !dst.Any(d => equals(s, d))));
            dels = new ObservableCollection<T>(dst.Where(d => !src.Any(s => equals(s, d))));
            return adds.Count > 0 || dels.Count > 0;
        }
    }
}
