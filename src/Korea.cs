/*
 * Supplies random names from a fixed list that the static constructor fills once, before any
 * member is first used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace TaltaNex{
    public static class Korea
    {
        static private List<string> names;

        public static string GetName()
        {
            // The integer overload of Random.Range excludes its upper bound, so the index runs
            // from 0 to Count minus 1; repeated entries come up more often.
            return names[UnityEngine.Random.Range(0, names.Count)];
        }
        static Korea()
        {
                names = new List<string>(){
                    "지안","하윤","서아","하은","서윤","하린","지유","수아","지아","도윤","하준","서준","시우","민준","예준","주원","유준","지호","하윤","서윤","서연","하은","지유","지우","하린","수아","지아","서아","민준","서준","하준","도윤","주원","예준","준우","지호","지후","준서","서윤","서연","지우","지유","하윤","서현","민서","하은","지아","다은","민준","서준","주원","예준","준서","도윤","현우","건우","지훈","서연","서윤","지우","서현","민서","윤서","채원","하윤","지아","은서","민준","주원","준서","예준","서준","지후","지훈"
                };
        }
    }
}
