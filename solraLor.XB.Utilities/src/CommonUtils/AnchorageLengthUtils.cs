/*
 * Looks up anchorage lengths of tensile reinforcing bars in fixed tables and scales them by bar
 * diameter. Each public method turns the steel designation into a row letter A–D and the concrete
 * grade into a column C20–C60. It then reads that table cell and returns the cell's multiplier
 * times the diameter. Cells are strings: a comma separates alternatives chosen by diameter (La) or
 * by seismic grade (Labe, Lae), and Lae nests a bracketed semicolon pair for diameter inside the
 * seismic choice. Labe and Lae fall back to Lab and La when the seismic grade is not one, two or
 * three, and an unknown bar or concrete grade yields 0.
 */
using System;
using solraLor.XB.DB;

namespace solraLor.XB.Utilities.CommonUtils
{
    public static class AnchorageLengthUtils
    {
        #region 私有变量

        /// <summary>
        /// Column keys of every table; only an exact, case-sensitive match selects a column.
        /// </summary>
        private static readonly string[] _strengthGrades = { "C20", "C25", "C30", "C35", "C40", "C45", "C50", "C55", "C60" };//混凝土强度等级数组
        /// <summary>
        /// Row keys of every table, matched against RebarGradeToSimpleName's output.
        /// </summary>
        private static readonly string[] _rebarGrades = { "A", "B", "C", "D" };//钢筋强度等级数组
        /// <summary>
        /// Basic multipliers of the diameter, rows A–D by columns C20–C60, one integer per cell; a
        /// "0" cell makes the result 0.
        /// </summary>
        private static readonly string[,] _arrLab = { { "39", "34", "30", "28", "25", "24", "23", "22", "21" }, { "38", "33", "29", "27", "25", "23", "22", "22", "21" }, { "0", "40", "35", "32", "29", "28", "27", "26", "25" }, { "0", "48", "43", "39", "36", "34", "32", "31", "30" } };
        /// <summary>
        /// La cells "x,y": x applies to diameters of 25 or less, y to larger ones; a cell without a
        /// comma applies to every diameter.
        /// </summary>
        private static readonly string[,] _arrLa = { { "39", "34,0", "30,0", "28,0", "25,0", "24,0", "23,0", "22,0", "21,0" }, { "38", "33,0", "29,0", "27,0", "25,0", "23,0", "22,0", "22,0", "21,0" }, { "0", "40,44", "35,39", "32,35", "29,32", "28,31", "27,30", "26,29", "25,28" }, { "0", "48,53", "43,47", "39,43", "36,40", "34,37", "32,35", "31,34", "30,33" } };
        /// <summary>
        /// Labe cells "x,y": x applies to seismic grades one and two, y to grade three.
        /// </summary>
        private static readonly string[,] _arrLabe = { { "45,41", "39,36", "35,32", "32,29", "29,26", "28,25", "26,24", "25,23", "24,22" }, { "44,40", "38,35", "33,31", "31,28", "29,26", "26,24", "25,23", "24,22", "24,22" }, { "0", "46,42", "40,37", "37,34", "33,30", "32,29", "31,28", "30,27", "29,26" }, { "0", "55,50", "49,45", "45,41", "41,38", "39,36", "37,34", "36,33", "35,32" } };
        /// <summary>
        /// Lae cells: the comma picks the seismic grade as in Labe, and a bracketed "[a;b]" part
        /// then picks a for diameters of 25 or less and b for larger ones.
        /// </summary>
        private static readonly string[,] _arrLae = { { "45,41", "39,36", "35,32", "32,29", "29,26", "28,25", "26,24", "25,23", "24,22" }, { "44,40", "38,35", "33,31", "31,28", "29,26", "26,24", "25,23", "24,22", "24,22" }, { "0", "[46;51],[42;46]", "[40;45],[37;41]", "[37;40],[34;37]", "[33;37],[30;34]", "[32;36],[29;33]", "[31;35],[28;32]", "[30;33],[27;30]", "[29;32],[26;29]" }, { "0", "[55;61],[50;56]", "[49;54],[45;49]", "[45;49],[41;45]", "[41;46],[38;42]", "[39;43],[36;39]", "[37;40],[34;37]", "[36;39],[33;36]", "[35;38],[32;35]" } };

        #endregion 私有变量

        #region 公开方法

        //受拉钢筋的锚固长度 La
        public static int GetRebarOfLa(string strengthGrade, string rebarGrade, int diameter)
        {
            // Example: C30 with HRB400 reads row C, column C30, cell "35,39", so diameter 20 gives
            // 35×20 = 700 and diameter 28 gives 39×28 = 1092.
            int temp = 0;
            // Full designations become row letters; letters A–D pass through unchanged, which lets
            // Lae and Labe call back in with an already simplified grade.
            rebarGrade = RebarGradeToSimpleName(rebarGrade);
            // int.MaxValue marks "not found"; if either lookup fails, temp stays 0 and the method
            // returns 0 instead of throwing.
            int indexByRebarGrade = int.MaxValue;
            int indexByStrengthGrade = int.MaxValue;
            for (int i = 0; i < _rebarGrades.Length; i++)
            {
                if (_rebarGrades[i] == rebarGrade)
                {
                    indexByRebarGrade = i;
                    break;
                }
            }

            for (int i = 0; i < _strengthGrades.Length; i++)
            {
                if (_strengthGrades[i] == strengthGrade)
                {
                    indexByStrengthGrade = i;
                    break;
                }
            }

            if (indexByRebarGrade != int.MaxValue && indexByStrengthGrade != int.MaxValue)
            {
                string a = _arrLa[indexByRebarGrade, indexByStrengthGrade];
                string[] arrTemp = a.Split(',');
                if (arrTemp.Length > 1)
                {
                    // A diameter of exactly 25 takes the first value.
                    if (diameter <= 25)
                    {
                        temp = int.Parse(arrTemp[0]);
                    }
                    else
                    {
                        temp = int.Parse(arrTemp[1]);
                    }
                }
                else
                {
                    temp = int.Parse(a);
                }
            }

            return temp * diameter;
        }

        //有抗震设防要求的受拉钢筋锚固长度 Lae
        public static int GetRebarOfLae(string seismicGrade, string strengthGrade, string rebarGrade, int diameter)
        {
            // Example: C35 with HRB400 reads "[37;40],[34;37]"; grade one with diameter 28 takes
            // "[37;40]", strips it to "37;40", picks 40 and returns 1120, while grade three with
            // diameter 20 gives 34×20 = 680.
            int temp = 0;
            rebarGrade = RebarGradeToSimpleName(rebarGrade);
            int indexByRebarGrade = int.MaxValue;
            int indexByStrengthGrade = int.MaxValue;
            for (int i = 0; i < _rebarGrades.Length; i++)
            {
                if (_rebarGrades[i] == rebarGrade)
                {
                    indexByRebarGrade = i;
                    break;
                }
            }

            for (int i = 0; i < _strengthGrades.Length; i++)
            {
                if (_strengthGrades[i] == strengthGrade)
                {
                    indexByStrengthGrade = i;
                    break;
                }
            }

            if (indexByRebarGrade != int.MaxValue && indexByStrengthGrade != int.MaxValue)
            {
                string a = _arrLae[indexByRebarGrade, indexByStrengthGrade];
                string[] arrTemp = a.Split(',');
                if (arrTemp.Length > 1)
                {
                    seismicGrade = GetSeismicGradeToSimpleName(seismicGrade);//判断铰结构抗震等级
                    // Contains is used, so an unmapped string containing one of these numerals
                    // also matches; a null seismicGrade throws here.
                    if (seismicGrade.Contains("一") || seismicGrade.Contains("二"))
                    {
                        if (arrTemp[0].Contains(";"))
                        {
                            // Substring drops the first and last characters, the brackets, leaving
                            // "a;b" for the diameter split.
                            string temp1 = arrTemp[0].Substring(1, arrTemp[0].Length - 2);
                            if (diameter <= 25)
                            {
                                temp = int.Parse(temp1.Split(';')[0]);
                            }
                            else
                            {
                                temp = int.Parse(temp1.Split(';')[1]);
                            }
                        }
                        else
                        {
                            temp = int.Parse(arrTemp[0]);
                        }
                    }
                    else if (seismicGrade.Contains("三"))
                    {
                        if (arrTemp[1].Contains(";"))
                        {
                            string temp2 = arrTemp[1].Substring(1, arrTemp[1].Length - 2);
                            if (diameter <= 25)
                            {
                                temp = int.Parse(temp2.Split(';')[0]);
                            }
                            else
                            {
                                temp = int.Parse(temp2.Split(';')[1]);
                            }
                        }
                        else
                        {
                            temp = int.Parse(arrTemp[1]);
                        }
                    }
                    else
                    {
                        // Grade four and any unrecognised grade use the non-seismic La multiplier,
                        // recovered by dividing La by the diameter; a diameter of 0 throws
                        // DivideByZeroException here.
                        temp = GetRebarOfLa(strengthGrade, rebarGrade, diameter) / diameter;
                    }
                }
                else
                {
                    // Cells without a comma, such as "0" for C20 with HRB400 or HRB500, are used
                    // whatever the seismic grade.
                    temp = int.Parse(a);
                }
            }

            return temp * diameter;
        }

        //受拉钢筋锚固长度简化计算方法 Labe
        public static int GetRebarOfLabe(string seismicGrade, string strengthGrade, string rebarGrade, int diameter)
        {
            // Example: C30 with HRB335 reads row B, cell "33,31"; with diameter 20, grade two
            // returns 660, grade three returns 620, and grade four falls back to Lab's 29×20 =
            // 580.
            int temp = 0;
            rebarGrade = RebarGradeToSimpleName(rebarGrade);
            int indexByRebarGrade = int.MaxValue;
            int indexByStrengthGrade = int.MaxValue;
            for (int i = 0; i < _rebarGrades.Length; i++)
            {
                if (_rebarGrades[i] == rebarGrade)
                {
                    indexByRebarGrade = i;
                    break;
                }
            }

            for (int i = 0; i < _strengthGrades.Length; i++)
            {
                if (_strengthGrades[i] == strengthGrade)
                {
                    indexByStrengthGrade = i;
                    break;
                }
            }

            if (indexByRebarGrade != int.MaxValue && indexByStrengthGrade != int.MaxValue)
            {
                string a = _arrLabe[indexByRebarGrade, indexByStrengthGrade];
                string[] arrTemp = a.Split(',');
                // Simplified before the comma check, but only consulted when the cell holds two
                // values.
                seismicGrade = GetSeismicGradeToSimpleName(seismicGrade);//判断铰结构抗震等级
                if (arrTemp.Length > 1)
                {
                    if (seismicGrade.Contains("一") || seismicGrade.Contains("二"))
                    {
                        temp = int.Parse(arrTemp[0]);
                    }
                    else if (seismicGrade.Contains("三"))
                    {
                        temp = int.Parse(arrTemp[1]);
                    }
                    else
                    {
                        // Lab's result is an exact multiple of the diameter, so dividing recovers
                        // the bare multiplier; a zero diameter throws.
                        temp = GetRebarOfLab(strengthGrade, rebarGrade, diameter) / diameter;
                    }
                }
                else
                {
                    temp = int.Parse(a);
                }
            }

            return temp * diameter;
        }

        //受拉钢筋基本锚固长度 LaB
        public static int GetRebarOfLab(string strengthGrade, string rebarGrade, int diameter)
        {
            int temp = 0;
            rebarGrade = RebarGradeToSimpleName(rebarGrade);
            int indexByRebarGrade = int.MaxValue;
            int indexByStrengthGrade = int.MaxValue;
            for (int i = 0; i < _rebarGrades.Length; i++)
            {
                if (_rebarGrades[i] == rebarGrade)
                {
                    indexByRebarGrade = i;
                    break;
                }
            }

            for (int i = 0; i < _strengthGrades.Length; i++)
            {
                if (_strengthGrades[i] == strengthGrade)
                {
                    indexByStrengthGrade = i;
                    break;
                }
            }

            if (indexByRebarGrade != int.MaxValue && indexByStrengthGrade != int.MaxValue)
            {
                // Every Lab cell is a single integer, so there is no diameter or seismic
                // branching; for example, HPB300 with C25 gives 34×diameter.
                temp = int.Parse(_arrLab[indexByRebarGrade, indexByStrengthGrade]);
            }

            return temp * diameter;
        }

        #endregion 公开方法

        #region 私有方法

        /// <summary>
        /// Maps full steel designations onto the table row letters A-D. RRB400 is grouped with the
        /// 400-class bars in row C.
        /// </summary>
        private static string RebarGradeToSimpleName(string selectedName)
        {
            // Names outside the switch, including the letters themselves and null, come back
            // unchanged and find a row only if they already are A–D.
            string backValue = selectedName;
            switch (selectedName)
            {
                case "HPB300":
                    backValue = "A";
                    break;

                case "HRB335":
                case "HRBF335":
                    backValue = "B";
                    break;

                case "HRB400":
                case "HRBF400":
                case "RRB400":
                    backValue = "C";
                    break;

                case "HRB500":
                case "HRBF500":
                    backValue = "D";
                    break;
            }

            return backValue;
        }

        /// <summary>
        /// Maps the member name text of SeismicGrade1 to SeismicGrade4 onto the numeral the callers
        /// search for; any other string is returned unchanged, so a numeral may also be passed
        /// directly.
        /// </summary>
        private static string GetSeismicGradeToSimpleName(string seismicGrade)
        {
            string backValue;
            if (seismicGrade == SeismicRating.SeismicGrade1.ToString())
            {
                backValue = "一";
            }
            else if (seismicGrade == SeismicRating.SeismicGrade2.ToString())
            {
                backValue = "二";
            }
            else if (seismicGrade == SeismicRating.SeismicGrade3.ToString())
            {
                backValue = "三";
            }
            else if (seismicGrade == SeismicRating.SeismicGrade4.ToString())
            {
                backValue = "四";
            }
            else
            {
                backValue = seismicGrade;
            }

            return backValue;
        }

        #endregion 私有方法
    }
}
