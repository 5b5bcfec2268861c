/*
 * Shifts every element of a list one place while keeping its size, filling the freed end with the
 * default value. Example: ShiftLeft turns [a,b,c] into [b,c,null]. An empty list throws on the
 * first index.
 */
using System.Collections.Generic;

namespace Garmerel.Extension
{
    public static class ListExtPF
    {
        public static void ShiftLeft<T>( this List<T> list )
        {
            // The copy keeps the original values while the list is overwritten.
            List<T> tempList = new List<T>( list );

            list[ list.Count - 1 ] = default( T );
            for( int i = list.Count - 2; i >= 0; i-- )
            {
                list[ i ] = tempList[ i + 1 ];
            }
        }

        public static void ShiftRight<T>( this List<T> list )
        {
            List<T> tempList = new List<T>( list );

            list[ 0 ] = default( T );
            for( int i = 1; i < list.Count; i++ )
            {
                list[ i ] = tempList[ i - 1 ];
            }
        }
    }
}
