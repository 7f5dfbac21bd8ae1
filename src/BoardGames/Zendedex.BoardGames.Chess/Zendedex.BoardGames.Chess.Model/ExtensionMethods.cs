/*
 * Lets a List<T> serve as a stack, with the last element as the top, so Push appends and Pop and
 * Peek work at the end.
 */
using System.Collections.Generic;

namespace Zendedex.BoardGames.Chess.Extensions {
    public static class ExtensionMethods {

        public static T Pop<T>(this List<T> ListInQ) {
            // An empty list makes this index -1, which throws ArgumentOutOfRangeException, and
            // Peek does the same.
            T MyPopMemb = ListInQ[ListInQ.Count - 1];
            ListInQ.RemoveAt(ListInQ.Count - 1);
            return MyPopMemb;
        }
        public static void Push<T>(this List<T> ListInQ, T memb) {
            ListInQ.Add(memb);
        }
        public static T Peek<T>(this List<T> ListInQ) {
            return ListInQ[ListInQ.Count - 1];
        }
    }
}
