/*
 * Converts Persian and Arabic codepoints into the glyph codepoints held in one lookup table,
 * choosing each glyph by context. For each character a scan reads its previous and next
 * neighbours, asks getCase whether each of them joins, and derives a shape index from 0 to 3;
 * getShape then takes the glyph from that character's row. A lam followed by an alef is merged
 * into one glyph taken from the alef's row. Diacritic marks are looked through so they do not
 * break a join. reshape and reshape_browser scan text in reading order, and reshape_browser also
 * rewrites one comma character; reshape_reverse scans text stored in reversed order.
 */
namespace UnicodeForPersian
{
    /// <summary>
    /// A reshaper class that converts from Unicode values suitable for storage to more suitable 
    /// values for rendering in different browsers and platforms (Windows, Linux, MacOs.....)
    /// </summary>
    public class PersianReshape
    {
        //first element=UnicodeChar, second=last information, remaining elements=Glyph code
        //that used in preceded control codes as the index of the glyph in the array
        static int[][] allchar ={
            new int[]{1569,NORIGHT_NOLEFT_CHAR,65152,65152,65152,65152},
           #region Alphabet
            new int[]{1570,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR_ALEF,65153,65154,65269,65270},
            new int[]{1571,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR_ALEF,65155,65156,65271,65272},
            new int[]{1572,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,65157,65158,65158,65158},
            new int[]{1573,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR_ALEF,65159,65160,65273,65274},
            new int[]{1574,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65161,65162,65163,65164},
            new int[]{1575,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR_ALEF,65165,65166,65275,65276},
            new int[]{1576,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65167,65168,65169,65170},
            new int[]{1577,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,65171,65172,65172,65172},
            new int[]{1578,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65173,65174,65175,65176},
            new int[]{1579,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65177,65178,65179,65180},
            new int[]{1580,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65181,65182,65183,65184},
            new int[]{1581,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65185,65186,65187,65188},
            new int[]{1582,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65189,65190,65191,65192},
            new int[]{1583,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,65193,65194,65194,65194},
            new int[]{1584,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,65195,65196,65196,65196},
            new int[]{1585,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,65197,65198,65198,65198},
            new int[]{1586,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,65199,65200,65200,65200},
            new int[]{1587,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65201,65202,65203,65204},
            new int[]{1588,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65205,65206,65207,65208},
            new int[]{1589,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65209,65210,65211,65212},
            new int[]{1590,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65213,65214,65215,65216},
            new int[]{1591,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65217,65218,65219,65220},
            new int[]{1592,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65221,65222,65223,65224},
            new int[]{1593,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65225,65226,65227,65228},
            new int[]{1594,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65229,65230,65231,65232},
            new int[]{1595,NOTUSED_CHAR,0,0,0,0},
            new int[]{1596,NOTUSED_CHAR,0,0,0,0},
            new int[]{1597,NOTUSED_CHAR,0,0,0,0},
            new int[]{1598,NOTUSED_CHAR,0,0,0,0},
            new int[]{1599,NOTUSED_CHAR,0,0,0,0},
            new int[]{1600,RIGHT_LEFT_CHAR_MASK|TATWEEL_CHAR,1600,1600,1600,1600},
            new int[]{1601,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65233,65234,65235,65236},
            new int[]{1602,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65237,65238,65239,65240},
            new int[]{1603,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65241,65242,65243,65244},
            new int[]{1604,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR_LAM,65245,65246,65247,65248},
            new int[]{1605,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65249,65250,65251,65252},
            new int[]{1606,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65253,65254,65255,65256},
            new int[]{1607,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65257,65258,65259,65260},
            new int[]{1608,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,65261,65262,65262,65262},
            new int[]{1609,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,65263,65264,65264,65264},
            new int[]{1610,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,65265,65266,65267,65268},
            #endregion

            #region Control Characters

            new int[]{1611,TANWEEN,1611,65136,65137,65136},
            new int[]{1612,TANWEEN,1612,65138,65138,65138},
            new int[]{1613,TANWEEN,1613,65140,65140,65140},
            new int[]{1614,TASHKEEL,1614,65142,65143,65142},
            new int[]{1615,TASHKEEL,1615,65144,65145,65144},
            new int[]{1616,TASHKEEL,1616,65146,65147,65146},
            new int[]{1617,TASHKEEL,1617,65148,65149,65148},
            new int[]{1618,TASHKEEL,1618,65150,65151,65150},
            new int[]{1619,NOTUSED_CHAR,0,0,0,0},
            new int[]{1620,NOTUSED_CHAR,0,0,0,0},
            new int[]{1621,NOTUSED_CHAR,0,0,0,0},
            new int[]{1622,NOTUSED_CHAR,0,0,0,0},
            new int[]{1623,NOTUSED_CHAR,0,0,0,0},
            new int[]{1624,NOTUSED_CHAR,0,0,0,0},
            new int[]{1625,NOTUSED_CHAR,0,0,0,0},
            new int[]{1626,NOTUSED_CHAR,0,0,0,0},
            new int[]{1627,NOTUSED_CHAR,0,0,0,0},
            new int[]{1628,NOTUSED_CHAR,0,0,0,0},
            new int[]{1629,NOTUSED_CHAR,0,0,0,0},
            new int[]{1630,NOTUSED_CHAR,0,0,0,0},
            new int[]{1631,NOTUSED_CHAR,0,0,0,0},
  
            #endregion

            #region Extended Arabic Characters

		    //Arabic Number
		    new int[]{1632,11,1632,1632,1632,1632},
		    new int[]{1633,11,1633,1633,1633,1633},
		    new int[]{1634,11,1634,1634,1634,1634},
		    new int[]{1635,11,1635,1635,1635,1635},
		    new int[]{1636,11,1636,1636,1636,1636},
		    new int[]{1637,11,1637,1637,1637,1637},
		    new int[]{1638,11,1638,1638,1638,1638},
		    new int[]{1639,11,1639,1639,1639,1639},
		    new int[]{1640,11,1640,1640,1640,1640},
		    new int[]{1641,11,1641,1641,1641,1641},

		    new int[]{1642,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1643,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1644,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1645,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1646,14,1630,1630,1630,1630},
		    new int[]{1647,14,1631,1631,1631,1631},
		    new int[]{1648,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1649,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64336,64337,64337,64337},

		    new int[]{1650,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1651,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1652,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1653,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1654,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1655,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1656,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1657,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64358,64359,64360,64361},
		    new int[]{1658,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64350,64351,64352,64353},
		    new int[]{1659,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64338,64339,64340,64341},

		    new int[]{1660,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1661,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1662,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64342,64343,64344,64345},
		    new int[]{1663,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64354,64355,64356,64357},
		    new int[]{1664,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64346,64347,64348,64349},

		    new int[]{1665,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1666,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1667,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64374,64375,64376,64377},
		    new int[]{1668,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64370,64371,64372,64373},

		    new int[]{1669,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1670,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64378,64379,64380,64381},
		    new int[]{1671,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64382,64383,64384,64385},
		    new int[]{1672,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64392,64393,64393,64393},

		    new int[]{1673,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1674,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1675,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1676,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64388,64389,64389,64389},
		    new int[]{1677,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64386,64387,64387,64387},
		    new int[]{1678,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64390,64391,64387,64387},

		    new int[]{1679,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1680,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1681,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64396,64397,64397,64397},

		    new int[]{1682,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1683,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1684,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1685,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1686,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1687,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1688,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64394,64395,64395,64395},

		    new int[]{1689,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1690,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1691,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1692,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1693,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1694,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1695,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1696,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1697,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1698,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1699,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1700,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64362,64363,64364,64365},

		    new int[]{1701,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1702,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64366,64367,64368,64369},

		    new int[]{1703,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1704,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1705,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64398,64399,64400,64401},

		    new int[]{1706,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1707,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1708,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1709,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64467,64468,64469,64470},
		    new int[]{1710,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1711,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64402,64403,64404,64405},

		    new int[]{1712,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1713,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64410,64411,64412,64413},

		    new int[]{1714,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1715,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64406,64407,64408,64409},

		    new int[]{1716,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1717,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1718,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1719,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1720,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1721,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1722,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64414,64415,64415,64415},
		    new int[]{1723,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64416,64417,64418,64419},
		    new int[]{1724,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1725,NOTUSED_CHAR,0,0,0,0},

		    new int[]{1726,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64426,64427,64428,64429},

		    new int[]{1727,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1728,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64420,64421,64421,64421},
		    new int[]{1729,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64422,64423,64424,64425},
		    new int[]{1730,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1731,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1732,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1733,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64480,64481,64481,64481},
		    new int[]{1734,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64473,64474,64474,64474},
		    new int[]{1735,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64471,64472,64472,64472},
		    new int[]{1736,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64475,64476,64476,64476},
		    new int[]{1737,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64482,64483,64483,64483},
		    new int[]{1738,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1739,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64478,64479,64479,64479},
		    new int[]{1740,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64508,64509,64510,64511},
		    new int[]{1741,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1742,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1743,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1744,RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR,64484,64485,64486,64487},
		    new int[]{1745,NOTUSED_CHAR,0,0,0,0},
		    new int[]{1746,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64430,64431,64431,64431},
		    new int[]{1747,RIGHT_NOLEFT_CHAR_MASK|RIGHT_NOLEFT_CHAR,64432,64433,64433,64433}
	    #endregion
        };

        /// <summary>
        /// Each allchar row is {codepoint, info, shape 0, shape 1, shape 2, shape 3}, and row i
        /// holds codepoint 1569 + i. The NOTUSED_CHAR rows, whose shapes are zero, are placeholders
        /// that keep this numbering unbroken. The info value is one of the type codes below,
        /// optionally OR-ed with the 2048 and 128 flag masks.
        /// </summary>
        const int RIGHT_LEFT_CHAR = 1;//this char has the ability of connection to a right and left char at the same time
        const int RIGHT_NOLEFT_CHAR_ALEF = 6; //this char is Alef char that connect to the right Lam if there. 
        const int RIGHT_NOLEFT_CHAR = 4;//this char has the ability of connection to a right char only. Also be called the final char.
        const int RIGHT_LEFT_CHAR_LAM = 3;//this char as a LAM char has the ability of connection to a right and left char... 
        /// <summary>
        /// TANWEEN and TASHKEEL rows carry no flag bits, so the scans compare them with == against
        /// the full info value. As neighbours they never count as joining on either side.
        /// </summary>
        const int TANWEEN = 12;//this char is a Tanween character
        const int TASHKEEL = 10;//this char is a Tashkeel that is a diacritic sign
        const int TATWEEL_CHAR = 8;//this char is a TATWEEL (Kashide) character
        const int NORIGHT_NOLEFT_CHAR = 7;//this char is a non connected to right and left side. Also be called the isolated char
        const int NOTUSED_CHAR = 15;//this char is not used in Persian script anymore!
        /// <summary>
        /// getCase also returns this for everything outside the table's range, including the
        /// padding spaces, so such characters are copied through unchanged.
        /// </summary>
        const int NOTARABIC_CHAR = 0;//this char isn't a Persian character

        /// <summary>
        /// The flags sit above the low four bits, so info &amp; NOTUSED_CHAR (15) recovers the type
        /// code: RIGHT_LEFT_CHAR_MASK|RIGHT_LEFT_CHAR is 2176 + 1 = 2177, and 2177 &amp; 15 = 1.
        /// </summary>
        private const  int RIGHT_LEFT_CHAR_MASK = 2048 + 128;
        /// <summary>
        /// Flag 2048 marks a character that joins to the one before it; when the next character has
        /// this flag, the current letter uses shape 2 or 3.
        /// </summary>
        private const int RIGHT_NOLEFT_CHAR_MASK = 2048;
        /// <summary>
        /// Flag 128 marks a character that also joins to the one after it; when the previous
        /// character has this flag, hasLeft becomes 1. Alef rows lack it, so a letter that follows
        /// an alef gets hasLeft 0.
        /// </summary>
        private const int LEFT_CHAR_MASK = 128;

        /// <summary>
        /// Reshapes an Urdu string in the reverse direction. The string should be a RTL one.
        /// </summary>
        /// <param name="Str">The Urdu/Persian string expected for reshape</param>
        /// <returns>Returns back the reshaped string ready for displaying in a Windows Form</returns>
        public static string reshape(string Str)
        {
            // Padding with one space at each end makes str[index], str[index + 1] and str[index +
            // 2] the previous, current and next character of Str[index], with spaces acting as
            // non-joining neighbours at both ends. For Str = "ab", index 0 sees ' ', 'a', 'b' and
            // index 1 sees 'a', 'b', ' '.
            string str = " " + Str + " ";
            char ch, ch_next, ch_pre;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int index = 0;
            // Str must not be null, since its Length is read here; an empty Str skips the loop and
            // returns an empty string.
            int end = Str.Length;
            char chT;
            // chPres keeps the character that came before the most recent diacritic, so the letter
            // after a TASHKEEL can still tell whether the letter before the mark joins to it.
            char chPres = ' ';
            // Each pass consumes one input character, or two when a lam and an alef merge, so the
            // result is one character shorter than Str for every merge.
            while (index < end)
            {
                // str is two characters longer than Str and index stays below end, so all three
                // single-character reads are in range.
                ch_pre = str.Substring(index, 1)[0];
                ch = str.Substring(index + 1, 1)[0];
                ch_next = str.Substring(index + 2, 1)[0];

                // P is the current character, N the next one and F the previous one in reading
                // order.
                int whatCaseP = PersianReshape.getCase(ch);
                int whatCaseN = PersianReshape.getCase(ch_next);
                int whatCaseF = PersianReshape.getCase(ch_pre);

                int charState;
                int hasLeft = 0;
                // When the previous character is a TASHKEEL, the character before that mark, saved
                // in chPres, decides hasLeft instead, so a diacritic does not break the join. For
                // a dual-joining letter, a mark, then another letter, the second letter still gets
                // hasLeft 1. A previous TANWEEN is not replaced, and because it has no flags it
                // leaves hasLeft at 0.
                if (whatCaseF == PersianReshape.TASHKEEL)
                {
                    // The mark's own pass set chPres just before this one, so the value used is
                    // the character directly before the mark.
                    ch_pre = chPres;
                    whatCaseF = PersianReshape.getCase(ch_pre);
                }

                // The shape index is hasLeft plus 2 when the next character joins back: 0 for
                // neither side, 1 for the previous side only, 2 for the next side only, and 3 for
                // both.
                if ((whatCaseF & PersianReshape.LEFT_CHAR_MASK) == PersianReshape.LEFT_CHAR_MASK)
                    hasLeft = 1;
                // Masking with 15 drops the 2048 and 128 flags, so only the type code chooses the
                // branch.
                switch (whatCaseP & PersianReshape.NOTUSED_CHAR)
                {
                    // Characters outside the table have case 0 and end here, and NOTUSED_CHAR rows
                    // end here too, so callers reach getShape only for characters inside the
                    // table.
                    case PersianReshape.NOTARABIC_CHAR:
                    case PersianReshape.NOTUSED_CHAR:
                        sb.Append(ch);
                        index++;
                        break;
                    // Types that never change form here take shape 0, whatever their neighbours.
                    case PersianReshape.NORIGHT_NOLEFT_CHAR:
                    case PersianReshape.TATWEEL_CHAR:
                        sb.Append(PersianReshape.getShape(ch, 0));
                        index++;
                        break;

                    // A lam followed by an alef becomes one glyph, and index advances by two so
                    // the alef is not emitted again. At the last position ch_next is the padding
                    // space, so this branch cannot step past end.
                    case PersianReshape.RIGHT_LEFT_CHAR_LAM:
                        if ((whatCaseN & PersianReshape.NOTUSED_CHAR) == PersianReshape.RIGHT_NOLEFT_CHAR_ALEF)
                        {
                            // The glyph comes from the alef's row, in shape 2 or 3. Which one
                            // depends on whether the character before the lam joins to it, through
                            // hasLeft.
                            sb.Append(PersianReshape.getShape(ch_next, hasLeft + 2));
                            index += 2;
                        }
                        else
                            if ((whatCaseN & PersianReshape.RIGHT_NOLEFT_CHAR_MASK) == PersianReshape.RIGHT_NOLEFT_CHAR_MASK)
                            {
                                sb.Append(PersianReshape.getShape(ch, 2 + hasLeft));
                                index++;
                            }
                            else
                                if (whatCaseN == PersianReshape.TANWEEN)
                                {
                                    sb.Append(PersianReshape.getShape(ch, hasLeft));
                                    index++;
                                }
                                else
                                    if (whatCaseN == PersianReshape.TASHKEEL)
                                    {
                                        chT = str.Substring(index + 3, 1)[0];
                                        // charState is the full info of the character after the
                                        // mark; only its 2048 flag is tested.
                                        charState = PersianReshape.getCase(chT);
                                        if ((charState & PersianReshape.RIGHT_NOLEFT_CHAR_MASK) == PersianReshape.RIGHT_NOLEFT_CHAR_MASK)
                                        {
                                            sb.Append(PersianReshape.getShape(ch, 2 + hasLeft));
                                            index++;
                                        }
                                        else
                                        {
                                            sb.Append(PersianReshape.getShape(ch, hasLeft));
                                            index++;
                                        }
                                    }
                                    else
                                    {
                                        // Any other next character, such as a space or a
                                        // non-joining letter, leaves shape hasLeft.
                                        sb.Append(PersianReshape.getShape(ch, hasLeft));
                                        index++;
                                    }
                        break;
                    // Dual-joining letters use the same neighbour rules as a lam, minus the alef
                    // merge.
                    case PersianReshape.RIGHT_LEFT_CHAR:
                        {
                            // If the next character is an alef, its info is 2048|6 = 2054, and
                            // 2054 & 2048 = 2048, so the letter joins forward with shape 2 +
                            // hasLeft.
                            if ((whatCaseN & PersianReshape.RIGHT_NOLEFT_CHAR_MASK) == PersianReshape.RIGHT_NOLEFT_CHAR_MASK)
                            {
                                sb.Append(PersianReshape.getShape(ch, 2 + hasLeft));
                                index++;
                            }
                            else
                                if (whatCaseN == PersianReshape.TANWEEN)
                                {
                                    sb.Append(PersianReshape.getShape(ch, hasLeft));
                                    index++;
                                }
                                else
                                    if (whatCaseN == PersianReshape.TASHKEEL)
                                    {
                                        // Looks past a TASHKEEL the same way the lam branch does.
                                        chT = str.Substring(index + 3, 1)[0];
                                        charState = PersianReshape.getCase(chT);
                                        if ((charState & PersianReshape.RIGHT_NOLEFT_CHAR_MASK) == PersianReshape.RIGHT_NOLEFT_CHAR_MASK)
                                        {
                                            sb.Append(PersianReshape.getShape(ch, 2 + hasLeft));
                                            index++;
                                        }
                                        else
                                        {
                                            sb.Append(PersianReshape.getShape(ch, hasLeft));
                                            index++;
                                        }
                                    }
                                    else
                                    {
                                        sb.Append(PersianReshape.getShape(ch, hasLeft));
                                        index++;
                                    }

                            break;
                        }
                    // Right-joining letters, and any alef that was not merged with a lam, need
                    // only shape 0 or 1, chosen by hasLeft; their next neighbour does not matter.
                    case PersianReshape.RIGHT_NOLEFT_CHAR:
                    case PersianReshape.RIGHT_NOLEFT_CHAR_ALEF:
                        // An alef after a dual-joining letter gets hasLeft 1 and shape 1; after a
                        // space it gets shape 0.
                        sb.Append(PersianReshape.getShape(ch, hasLeft));
                        index++;
                        break;
                    // Marks keep shape 0 and save ch_pre in chPres, which the next pass reads when
                    // it finds this mark as its previous character.
                    case PersianReshape.TASHKEEL:
                        sb.Append(PersianReshape.getShape(ch, 0));
                        index++;
                        chPres = ch_pre;
                        break;
                    // A tanween also saves chPres, but the next pass reads chPres only when its
                    // previous character is a TASHKEEL.
                    case PersianReshape.TANWEEN:
                        sb.Append(PersianReshape.getShape(ch, 0));
                        index++;
                        chPres = ch_pre;
                        break;

                    // Other type codes in the table, such as the 11 in the digit rows, land here
                    // and take shape 0.
                    default:
                        sb.Append(PersianReshape.getShape(ch, 0));
                        index++;
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reshapes an Urdu string in the reverse direction. The string should be a LTR one.
        /// </summary>
        /// <param name="Str">The Urdu/Persian string expected for reshape</param>
        /// <returns>Returns back the reshaped string ready for displaying in a Windows Form</returns>
        public static string reshape_reverse(string Str)
        {
            // Str is read in reversed order: the logically previous character sits after the
            // current one, so ch_pre comes from str[index + 2] and ch_next from str[index]. Three
            // trailing spaces keep the reads at str[index + 3] inside str, whose length is end +
            // 4, while index + 3 reaches at most end + 2.
            string str = " " + Str + "   ";
            char ch, ch_next, ch_pre;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int index = 0;
            // The output keeps the input's order; only the forms change, apart from merged
            // lam-alef pairs.
            int end = Str.Length;
            while (index < end)
            {
                // For Str = "ab", index 0 sees ch_next ' ', ch 'a' and ch_pre 'b'.
                ch_pre = str.Substring(index + 2, 1)[0];
                ch = str.Substring(index + 1, 1)[0];
                ch_next = str.Substring(index, 1)[0];

                char chT;

                int whatCaseP = PersianReshape.getCase(ch);
                int whatCaseN = PersianReshape.getCase(ch_next);
                int whatCaseF = PersianReshape.getCase(ch_pre);

                int charState;
                int hasLeft = 0;
                // A previous TASHKEEL is skipped by reading one place further along, at str[index
                // + 3], so no saved character is needed here.
                if (whatCaseF == PersianReshape.TASHKEEL)
                {
                    ch_pre = str.Substring(index + 3, 1)[0];
                    whatCaseF = PersianReshape.getCase(ch_pre);
                }

                // hasLeft means the same as in reshape and is taken from the logically previous
                // character.
                if ((whatCaseF & PersianReshape.LEFT_CHAR_MASK) == PersianReshape.LEFT_CHAR_MASK)
                    hasLeft = 1;

                switch (whatCaseP & PersianReshape.NOTUSED_CHAR)
                {
                    case PersianReshape.NOTARABIC_CHAR:
                    case PersianReshape.NOTUSED_CHAR:
                        sb.Append(ch);
                        index++;
                        break;
                    // Types that never change form keep shape 0.
                    case PersianReshape.NORIGHT_NOLEFT_CHAR:
                    case PersianReshape.TATWEEL_CHAR:
                        sb.Append(PersianReshape.getShape(ch, 0));
                        index++;
                        break;
                    // In reversed order an alef is met before its lam, so the merge is decided
                    // here. If the previous character is a lam, hasLeft is recomputed from the
                    // character before the lam, the alef's row supplies shape 2 or 3, and index +=
                    // 2 skips the lam, which is the next input character. For input A, L, X with A
                    // an alef and L a lam, the alef sees L as previous and X decides hasLeft.
                    case PersianReshape.RIGHT_NOLEFT_CHAR_ALEF:
                        if ((whatCaseF & PersianReshape.NOTUSED_CHAR) == PersianReshape.RIGHT_LEFT_CHAR_LAM)
                        {
                            ch_pre = str.Substring(index + 3, 1)[0];
                            whatCaseF = PersianReshape.getCase(ch_pre);
                            hasLeft = 0;
                            if ((whatCaseF & PersianReshape.LEFT_CHAR_MASK) == PersianReshape.LEFT_CHAR_MASK)
                                hasLeft = 1;

                            // After a lam that is preceded by a joining letter, hasLeft = 1 gives
                            // shape 3 of the alef's row; if a space precedes the lam, the result
                            // is shape 2.
                            sb.Append(PersianReshape.getShape(ch, hasLeft + 2));
                            index += 2;
                        }
                        else
                        {
                            sb.Append(PersianReshape.getShape(ch, hasLeft));
                            index++;
                        }
                        break;
                    // A lam that reaches this branch was not merged, because merging happens at
                    // its alef, so it shapes like any dual-joining letter.
                    case PersianReshape.RIGHT_LEFT_CHAR:
                    case PersianReshape.RIGHT_LEFT_CHAR_LAM:
                        // Flag 2048 on str[index], the character that comes logically after this
                        // one, selects shape 2 + hasLeft.
                        if ((whatCaseN & PersianReshape.RIGHT_NOLEFT_CHAR_MASK) == PersianReshape.RIGHT_NOLEFT_CHAR_MASK)
                        {
                            sb.Append(PersianReshape.getShape(ch, 2 + hasLeft));
                            index++;
                        }
                        else
                            if (whatCaseN == PersianReshape.TANWEEN)
                            {
                                sb.Append(PersianReshape.getShape(ch, hasLeft));
                                index++;
                            }
                            else
                                if (whatCaseN == PersianReshape.TASHKEEL)
                                {
                                    chT = str.Substring(index - 1, 1)[0];
                                    charState = PersianReshape.getCase(chT);
                                    if ((charState & PersianReshape.RIGHT_NOLEFT_CHAR_MASK) == PersianReshape.RIGHT_NOLEFT_CHAR_MASK)
                                    {
                                        sb.Append(PersianReshape.getShape(ch, 2 + hasLeft));
                                        index++;
                                    }
                                    else
                                    {
                                        sb.Append(PersianReshape.getShape(ch, hasLeft));
                                        index++;
                                    }
                                }
                                else
                                {
                                    sb.Append(PersianReshape.getShape(ch, hasLeft));
                                    index++;
                                }
                        break;
                    // Right-joining letters take shape hasLeft.
                    case PersianReshape.RIGHT_NOLEFT_CHAR:
                        sb.Append(PersianReshape.getShape(ch, hasLeft));
                        index++;
                        break;
                    // Marks take shape 0; nothing is saved, because the skip at the top reads the
                    // string directly.
                    case PersianReshape.TASHKEEL:
                        sb.Append(PersianReshape.getShape(ch, 0));
                        index++;
                        break;
                    case PersianReshape.TANWEEN:
                        sb.Append(PersianReshape.getShape(ch, 0));
                        index++;
                        break;
                    // Remaining type codes take shape 0.
                    default:
                        sb.Append(PersianReshape.getShape(ch, 0));
                        index++;
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reshapes an Urdu string in the reverse direction. The string should be a LTR one.
        /// </summary>
        /// <param name="Str">The Urdu/Persian string expected for reshape</param>
        /// <returns>Returns back the reshaped string ready for displaying in a Windows Form</returns>
        public static string reshape_browser(string Str)
        {
            // Uses the same one-space padding, chPres tracking and neighbour rules as reshape.
            // Apart from the comma handling below, every branch emits the same shape as it does
            // there.
            string str = " " + Str + " ";
            char ch, ch_next, ch_pre;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int index = 0;
            int end = Str.Length;
            char chT;
            char chPres = ' ';
            while (index < end)
            {
                ch_pre = str.Substring(index, 1)[0];
                ch = str.Substring(index + 1, 1)[0];
                ch_next = str.Substring(index + 2, 1)[0];

                // The character 0x060C is written as an ASCII comma and skips shaping. It lies
                // below 0x0621, so when it is a neighbour getCase still treats it as non-joining.
                if (ch == (char)0x060C)
                {
                    sb.Append(',');
                    index++;
                    continue;
                }

                int whatCaseP = PersianReshape.getCase(ch);
                int whatCaseN = PersianReshape.getCase(ch_next);
                int whatCaseF = PersianReshape.getCase(ch_pre);

                int charState;
                int hasLeft = 0;
                if (whatCaseF == PersianReshape.TASHKEEL)
                {
                    ch_pre = chPres;
                    whatCaseF = PersianReshape.getCase(ch_pre);
                }

                if ((whatCaseF & PersianReshape.LEFT_CHAR_MASK) == PersianReshape.LEFT_CHAR_MASK)
                    hasLeft = 1;
                switch (whatCaseP & PersianReshape.NOTUSED_CHAR)
                {
                    case PersianReshape.NOTARABIC_CHAR:
                    case PersianReshape.NOTUSED_CHAR:
                        sb.Append(ch);
                        index++;
                        break;
                    // These two non-joining types are handled in separate cases here, but both
                    // take shape 0.
                    case PersianReshape.NORIGHT_NOLEFT_CHAR:
                        sb.Append(PersianReshape.getShape(ch, 0));
                        index++;
                        break;
                    case PersianReshape.TATWEEL_CHAR:
                        sb.Append(PersianReshape.getShape(ch, 0));
                        index++;
                        break;

                    case PersianReshape.RIGHT_LEFT_CHAR_LAM:
                        // The lam-alef merge works as in reshape: one glyph from the alef's row
                        // and a step of two.
                        if ((whatCaseN & PersianReshape.NOTUSED_CHAR) == PersianReshape.RIGHT_NOLEFT_CHAR_ALEF)
                        {
                            sb.Append(PersianReshape.getShape(ch_next, hasLeft + 2));
                            index += 2;
                        }
                        else
                            if ((whatCaseN & PersianReshape.RIGHT_NOLEFT_CHAR_MASK) == PersianReshape.RIGHT_NOLEFT_CHAR_MASK)
                            {
                                sb.Append(PersianReshape.getShape(ch, 2 + hasLeft));
                                index++;
                            }
                            else
                                if (whatCaseN == PersianReshape.TANWEEN)
                                {
                                    sb.Append(PersianReshape.getShape(ch, hasLeft));
                                    index++;
                                }
                                else
                                    if (whatCaseN == PersianReshape.TASHKEEL)
                                    {
                                        chT = str.Substring(index + 3, 1)[0];
                                        charState = PersianReshape.getCase(chT);
                                        if ((charState & PersianReshape.RIGHT_NOLEFT_CHAR_MASK) == PersianReshape.RIGHT_NOLEFT_CHAR_MASK)
                                        {
                                            sb.Append(PersianReshape.getShape(ch, 2 + hasLeft));
                                            index++;
                                        }
                                        else
                                        {
                                            sb.Append(PersianReshape.getShape(ch, hasLeft));
                                            index++;
                                        }
                                    }
                                    else
                                    {
                                        sb.Append(PersianReshape.getShape(ch, hasLeft));
                                        index++;
                                    }
                        break;
                    case PersianReshape.RIGHT_LEFT_CHAR:
                        {
                            if ((whatCaseN & PersianReshape.RIGHT_NOLEFT_CHAR_MASK) == PersianReshape.RIGHT_NOLEFT_CHAR_MASK)
                            {
                                sb.Append(PersianReshape.getShape(ch, 2 + hasLeft));
                                index++;
                            }
                            else
                                if (whatCaseN == PersianReshape.TANWEEN)
                                {
                                    sb.Append(PersianReshape.getShape(ch, hasLeft));
                                    index++;
                                }
                                else
                                    if (whatCaseN == PersianReshape.TASHKEEL)
                                    {
                                        chT = str.Substring(index + 3, 1)[0];
                                        charState = PersianReshape.getCase(chT);
                                        if ((charState & PersianReshape.RIGHT_NOLEFT_CHAR_MASK) == PersianReshape.RIGHT_NOLEFT_CHAR_MASK)
                                        {
                                            sb.Append(PersianReshape.getShape(ch, 2 + hasLeft));
                                            index++;
                                        }
                                        else
                                        {
                                            sb.Append(PersianReshape.getShape(ch, hasLeft));
                                            index++;
                                        }
                                    }
                                    else
                                    {
                                        sb.Append(PersianReshape.getShape(ch, hasLeft));
                                        index++;
                                    }

                            break;
                        }
                    // Right-joining letters take shape 0 after a non-joining character and shape 1
                    // after a joining one.
                    case PersianReshape.RIGHT_NOLEFT_CHAR:
                        {
                            sb.Append(PersianReshape.getShape(ch, hasLeft));
                            index++;
                            break;
                        }
                    // An alef that was not merged with a lam takes shape hasLeft, like other
                    // right-joining letters.
                    case PersianReshape.RIGHT_NOLEFT_CHAR_ALEF:
                        sb.Append(PersianReshape.getShape(ch, hasLeft));
                        index++;
                        break;
                    // Marks save ch_pre in chPres for the following letter.
                    case PersianReshape.TASHKEEL:
                        sb.Append(PersianReshape.getShape(ch, 0));
                        index++;
                        chPres = ch_pre;
                        break;
                    case PersianReshape.TANWEEN:
                        sb.Append(PersianReshape.getShape(ch, 0));
                        index++;
                        chPres = ch_pre;
                        break;
                    default:
                        sb.Append(PersianReshape.getShape(ch, 0));
                        index++;
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Retrieves the case of the current character to know it is connected to left
        /// and right neighbor characters and so... 
        /// </summary>
        /// <param name="ch">the character</param>
        /// <returns>the information masked value as an integer</returns>
        private static int getCase(char ch)
        {
            // 0x0621 is 1569, the codepoint of row 0; below it, or above 0x06D2, the result is 0,
            // NOTARABIC_CHAR.
            if (ch < 0x0621)
                return 0;
            if (ch > 0x06D2)
                return 0;
            // Row ch - 0x0621 holds ch because the rows are contiguous and in order, so ch = 1576
            // reads row 7 and returns 2177. Inserting or removing a row would shift every later
            // lookup.
            return allchar[ch - 0x0621][1];
        }

        /// <summary>
        /// Gets the shape of given character
        /// </summary>
        /// <param name="ch">The character</param>
        /// <param name="which_shape">Which shape type must be returned</param>
        /// <returns></returns>
        private static char getShape(char ch, int which_shape)
        {
            // which_shape 0 to 3 maps to row entries 2 to 5, so 1576 with which_shape 3 returns
            // 65170. There is no range check: callers pass only characters whose case is non-zero,
            // and getCase returns non-zero only inside the table.
            return (char)allchar[ch - 0x0621][2 + which_shape];
        }
    }
}
