/*
 * Sorts strings starting with "dialer" before those starting with "gigabit", and sorts all other
 * pairs with culture-sensitive string comparison.
 */
using System;
using System.Collections.Generic;

namespace DeviceCommon.Tools
{
    public class GiDialerComparer : IComparer<string>
    {  
        public int GetHashCode(string obj)
        {
            return this.GetHashCode();
        }

        /// <summary>
        /// Because this is an explicit implementation, Compare can only be called through an
        /// IComparer&lt;string&gt; reference.
        /// </summary>
        int IComparer<string>.Compare(string x, string y)
        {
            if (x.StartsWith("gigabit") && y.StartsWith("dialer"))
            {
                return 1;
            }
            else if (x.StartsWith("dialer") && y.StartsWith("gigabit"))
            {
                return -1;
            }
            else
                return x.CompareTo(y);
        }
    }
}
