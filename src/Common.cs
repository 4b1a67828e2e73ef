/*
 * Helpers for a broadcast station listing tool. They check AM and FM frequencies, call signs and
 * country codes, normalize text case, build HTML page and table headers, find reference XML files
 * under the working directory, and load station records into DataTables. ChangeCase is the shared
 * text normalizer: both getFMTable and FillTopazTable use it on city, owner, format and network
 * fields, and it returns input unchanged once UpdateKeepAllCaps(true) has been called. The
 * tableTop field is shared state. The two updateTableTop methods rewrite it, and getPageTop embeds
 * it, so font changes must come before pages are built. AddCanadaStations must create TopazTable
 * before FillTopazTable or returnTopazTable can give rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.Data.OleDb;

namespace DXerTools
{
    class Common
    {
        /// <summary>
        /// Opening table tag used by getPageTop. Everything after its last space ("12pt;'&gt;") is
        /// the size tail that updateTableTopFontSize replaces and updateTableTopFont keeps.
        /// </summary>
        private string tableTop = "<table width=\"100%\" cellpadding=\"5\" border=\"0\" bgcolor=\"#ffffff\"  style='font-family: font-family: \"Times New Roman\", Times, serif; font-size: 12pt;'>";
        /// <summary>
        /// Rows parsed from HTML station lines. It stays null until AddCanadaStations runs.
        /// </summary>
        private DataTable TopazTable;
        /// <summary>
        /// When true, ChangeCase returns its input unchanged.
        /// </summary>
        private Boolean KeepAllCaps;
        public void ConfirmFolderExists(string dir)
        {
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        //Update whether we should keep the original case for the text (typically AM-only lists)
        public void UpdateKeepAllCaps(bool b) 
        {
            KeepAllCaps = b;
        }
        //Checks for odd digits for determining a valid FM frequency
        public Boolean CheckForOddDigit(String DigitToCheck)
        {
            // Looks at every character, not just the last one: "5" and "13" give true, "4" gives
            // false. ConfirmFMFrequency passes it the single digit after the period.
            var charSet = new[] { '1', '3', '5', '7', '9' };
            if (DigitToCheck.IndexOfAny(charSet) > -1)
            {
                return true;
            }

            return false;
        }

        public Boolean CheckForAnyDigit(String CallToCheck)
        {
            // True if any decimal digit appears anywhere, so "CJ1A" gives true and "WABC" gives
            // false.
            var charSet = new[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', '0' };
            if (CallToCheck.IndexOfAny(charSet) > -1)
            {
                return true;
            }

            return false;
        }

        //Finds lowest value of three numbers
        public Int16 GetLowestValue(Int16 C2, Int16 C3, Int16 C4)
        {
            // Two comparisons pick the minimum. For (5, 3, 4): 5<3 is false, then 4<3 is false, so
            // it returns 3. With equal values it returns one of the tied values.
            if (C2 < C3)
            {
                if (C4 < C2)
                    return C4;
                else
                    return C2;
            }
            else
            {
                if (C4 < C3)
                    return C4;
                else
                    return C3;
            }
        }

        public Boolean ConfirmPhoneticCall(String s)
        {
            foreach (char c in s)
            {
                // Only letters and '?' are allowed. An empty string has nothing to reject, so it
                // returns true.
                if (!char.IsLetter(c) && !c.Equals('?'))
                    return false;
            }
            return true;
        }

        public Boolean ConfirmNumeric(String toCheck)
        {
            var digitSet = new[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', '0' };
            // Only the first character is tested, so "9x" gives true and "" gives false. Callers
            // that then parse the text still have to handle FormatException.
            return toCheck.Length > 0 && digitSet.Contains(toCheck[0]);
        }

        public Boolean ConfirmCountry(String Country)
        {
            // Exact, case-sensitive match: "ca" gives false.
            if (Country.Equals("CA")) return true;
            if (Country.Equals("US")) return true;
            return false;
        }
        public Boolean ConfirmAMFrequency(String Freq)
        {
            // Trimming first lets padded fields like " 540 " pass both the last-digit check and
            // the parse.
            Freq = Freq.Trim();
            //Make sure last digit is zero
            if (!Freq.EndsWith("0"))
                return false;
            //Check the frequency is a number within the AM band
            try
            {
                // Int16.Parse may throw OverflowException on a long digit string, and only
                // FormatException is caught here. The inclusive band runs from 530 to 1710: "540"
                // gives true, "1720" gives false, and "545" already failed the last-digit check.
                int x = Int16.Parse(Freq);
                if (x < 530) return false;
                if (x > 1710) return false;
            }
            catch (FormatException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Expects text shaped like "101.5": the second-last character must be a period, so exactly
        /// one character follows it. Trace: "101.5" splits to "101", which lies between 88 and 107,
        /// and "5", which is odd, so it returns true. "101.4" and "87.9" give false. Text shorter
        /// than two characters makes Substring throw.
        /// </summary>
        public Boolean ConfirmFMFrequency(String Freq)
        {
            //Make sure the second last char is a period
            if (!Freq.Substring(Freq.Length - 2, 1).Equals(".")) return false;
            //Split line by the period - first component should be at least 88 and at most 107
            var DotSplit = new String[] { "." };
            // "101.5" becomes ["101", "5"]. Because of the period check, the second element is
            // always one character.
            string[] FreqSplit = Freq.Split(DotSplit, StringSplitOptions.None);
            if (ConfirmNumeric(FreqSplit[0]))
            {
                try
                {
                    // ConfirmNumeric checks only the first character, so "10a" gets here and
                    // int.Parse throws FormatException, which returns false.
                    int x = int.Parse(FreqSplit[0].Trim());
                    if (x < 88) return false;
                    if (x > 107) return false;
                }
                catch (FormatException)
                {
                    return false;
                }
            }
            else return false;
            //Last component should be an odd digit
            if (ConfirmNumeric(FreqSplit[1]))
            {
                return CheckForOddDigit(FreqSplit[1]);
            }
            else return false;
        }

        public Boolean CheckIfFM(string[] firstStation) 
        {
            // Reads the third field of the record. IndexOf > 0 needs "MHz" after the first
            // character, so "101.5 MHz" gives true and a field that starts with "MHz" gives false.
            if (firstStation[2].IndexOf("MHz") > 0)
                return true;
            return false;
        }

        //Checks if the string is one of the capitalizable acronyms
        private string CheckWordCase(string inString)
        {
            // The input is upper-cased before each comparison, so any casing matches a listed
            // acronym, which comes back in its fixed form. The HTML-escaped pairs match "c&amp;w"
            // and keep the entity lower case as "C&amp;W".
            if (inString.ToUpper().Equals("AC"))
                return "AC";
            if (inString.ToUpper().Equals("EZL"))
                return "EZL";
            if (inString.ToUpper().Equals("C&AMP;W"))
                return "C&amp;W";
            if (inString.ToUpper().Equals("R&AMP;B"))
                return "R&amp;B";
            if (inString.ToUpper().Equals("ABC"))
                return "ABC";
            if (inString.ToUpper().Equals("AM"))
                return "AM";
            if (inString.ToUpper().Equals("AP"))
                return "AP";
            if (inString.ToUpper().Equals("AVR"))
                return "AVR";
            if (inString.ToUpper().Equals("BBN"))
                return "BBN";
            if (inString.ToUpper().Equals("BNN"))
                return "BNN";
            if (inString.ToUpper().Equals("CBC"))
                return "CBC";
            if (inString.ToUpper().Equals("CBS"))
                return "CBS";
            if (inString.ToUpper().Equals("ESPN"))
                return "ESPN";
            if (inString.ToUpper().Equals("EWTN"))
                return "EWTN";
            if (inString.ToUpper().Equals("EZ"))
                return "EZ";
            if (inString.ToUpper().Equals("FM"))
                return "FM";
            if (inString.ToUpper().Equals("FSR"))
                return "FSR";
            if (inString.ToUpper().Equals("JOY"))
                return "JOY";
            if (inString.ToUpper().Equals("MOYL"))
                return "MOYL";
            if (inString.ToUpper().Equals("NBC"))
                return "NBC";
            if (inString.ToUpper().Equals("NPR"))
                return "NPR";
            if (inString.ToUpper().Equals("SE"))
                return "SE";
            if (inString.ToUpper().Equals("SRN"))
                return "SRN";
            if (inString.ToUpper().Equals("TSN"))
                return "TSN";
            if (inString.ToUpper().Equals("UPI"))
                return "UPI";
            if (inString.ToUpper().Equals("USA"))
                return "USA";
            if (inString.ToUpper().Equals("WW1"))
                return "WW1";
            if (inString.ToUpper().Equals("YSR"))
                return "YSR";
            if (inString.ToUpper().Equals("KY"))
                return "KY";
            if (inString.ToUpper().Equals("TX"))
                return "TX";
            // Empty input is returned here because Substring(0, 1) on an empty string would throw.
            if (inString.ToUpper().Equals(""))
                return "";
            // Any other word gets an upper-case first letter and lower-case rest: "BOSTON" gives
            // "Boston".
            return inString.Substring(0, 1).ToUpper() + inString.Substring(1).ToLower();

        }

        private string CaseWithDivider(string inString, string divider)
        {
            // Lower-cases the whole string, splits it on the divider (dropping empty pieces),
            // recases each piece and joins them with the divider after every piece. Trace with
            // "-": "WEST-HARTFORD" becomes "west" and "hartford", then "West-Hartford-".
            string finalStr = "";
            inString = inString.ToLower();
            string[] inWords = inString.Split(new string[] { divider }, StringSplitOptions.RemoveEmptyEntries);
            string tempStr = "";
            foreach (string inWord in inWords)
            {
                tempStr = CheckWordCase(inWord);
                // The input was lower-cased, so CheckWordCase returns the word unchanged only when
                // it has nothing to raise, such as "1st". The first branch then upper-cases the
                // first character itself.
                if (tempStr.Equals(inWord))
                {
                    finalStr = finalStr + inWord.Substring(0, 1).ToUpper() + inWord.Substring(1) + divider;

                }
                else
                {
                    finalStr = finalStr + tempStr + divider;
                }
            }
            // Trim removes only whitespace, so a trailing "-" or "/" divider survives. ChangeCase
            // strips it afterwards; a trailing space divider is removed here.
            finalStr = finalStr.Trim();
            return finalStr;

        }

        private string FixSlashIssue(string inString)
        {
            //Leave strings containing markup untouched
            if (inString.IndexOf("<") > -1)
                return inString;


            else
            {
                string finalString = "";
                bool hasSlash = true;
                while (hasSlash)
                {
                    // Each pass moves everything up to and including the next slash into
                    // finalString, then upper-cases the character right after that slash. Trace:
                    // "Rock/pop hits" becomes "Rock/Pop hits". A slash must never be the last
                    // character, or Substring(i + 1, 1) throws. ChangeCase removes a trailing
                    // slash before calling this.
                    int i = inString.IndexOf("/");
                    finalString += inString.Substring(0, i + 1);
                    // The space-divider pass treats "rock/pop" as one word and capitalizes only
                    // its first letter, so the letter after the slash is raised here.
                    inString = inString.Substring(i + 1, 1).ToUpper() + inString.Substring(i + 2);
                    if (inString.IndexOf("/") < 0)
                    {
                        finalString += inString;
                        hasSlash = false;
                    }
                }
                return finalString;

            }

        }

        public string ChangeCase(string inString)
        {
            // With KeepAllCaps set, none of the normalizing below happens, including the space
            // collapsing.
            if (KeepAllCaps) return inString;
            // These replacements run before splitting. A space before a slash drops the slash ("
            // /" becomes " "), and doubled "//" or "--" become single dividers, so the split
            // passes don't create empty or odd pieces.
            inString = inString.Replace("//", "/");
            inString = inString.Replace(" / ", "/");
            inString = inString.Replace(" /", " ");
            inString = inString.Replace("--","-");
            inString = RemoveExtraSpaces(inString);
            // Whitespace-only input becomes empty after RemoveExtraSpaces and returns "" before
            // any Substring call.
            if (inString.Length < 1) return "";
            Boolean found = false;
            // IndexOf > 0 ignores a divider at position 0, so such a string skips that pass.
            if (inString.IndexOf("-") > 0)
            {
                inString = CaseWithDivider(inString, "-");
                found = true;
            }
            // Removes the divider that CaseWithDivider leaves after its last piece.
            if (inString.EndsWith("-")) inString = inString.Substring(0, inString.Length - 1);
            if (inString.IndexOf("/") > 0)
            {
                inString = CaseWithDivider(inString, "/");
                found = true;
            }
            if (inString.EndsWith("/")) inString = inString.Substring(0,inString.Length -1);
            if (inString.IndexOf(" ") > 0)
            {
                inString = CaseWithDivider(inString, " ");
                // After the space pass, a slash inside a word has only the word's first letter
                // capitalized. FixSlashIssue raises the letter that follows each slash.
                if (inString.IndexOf("/") > 0) {
                    inString = FixSlashIssue(inString);
                }
                
                found = true;
            }
            // A single word with no divider goes straight to CheckWordCase: "ESPN" stays "ESPN"
            // and "TORONTO" becomes "Toronto".
            if (!found) inString = CheckWordCase(inString);
            return inString;
        }

        public string RemoveExtraSpaces(string log)
        {
            // Trim runs first, so edge tabs are removed. Inner tabs become spaces, and the loop
            // repeats until no double space is left: "a\t\t b" becomes "a b".
            string s1 = log.Trim();
            s1 = s1.Replace("\t", " ");
            while (s1.Contains("  "))
                s1 = s1.Replace("  ", " ");
            return s1;
        }

        //Return headers for table
        public string TopazHeaders()
        {
            // Ten header cells, with Location spanning two columns.
            return "<tr><th>FQ</th><th>Call</th><th COLSPAN=2>Location</th><th>Day</th><th>Night</th><th>Ant</th><th>Format</th><th>Slogan/Net</th><th>Notes</th></tr>";
        }

        public void updateTableTopFont(String font)
        {
            // Font names other than "Arial" or "Courier New" fall back to Times New Roman.
            String s1 = " style='font-family: font-family: \"Times New Roman\", Times, serif; font-size: ";
            if (font.Equals("Arial"))
                s1 = " style='font-family: Arial, Helvetica, sans-serif; font-size: ";
            if (font.Equals("Courier New"))
                s1 = "  style='font-family: \"Courier New\", Courier, monospace; font-size:  ";
            // Keeps the current size tail, for example "12pt;'>", so a change of font family
            // doesn't reset the size.
            string fontSize = tableTop.Substring(tableTop.LastIndexOf(" ") + 1);
            tableTop = "<table width=\"100%\" cellpadding=\"5\" border=\"0\" bgcolor=\"#ffffff\"" + s1 + fontSize;
        }

        public void updateTableTopFontSize(String size)
        {
            // Swaps everything after the last space. For the default tag, "14pt;'>" gives
            // "...font-size: 14pt;'>". The value must bring its own closing quote and bracket, and
            // it must have no space, or later updates cut in the wrong place.
            tableTop = tableTop.Substring(0, tableTop.LastIndexOf(" ") + 1) + size;
        }
        public string getTableTop(string pageTitle)
        {
            // Header row for the AM table: eight th cells, with Location spanning two columns.
            string s1 = @"<tr><th>FQ</th><th>Call</th><th COLSPAN=2 >Location</th><th>Type</th><th>Day</th><th>Night</th><th>Crt Hrs</th><th>Owner</th></tr>";
            return getPageTop(pageTitle) + s1 + Environment.NewLine;
        }

        public string getPageTop(string pageTitle)
        {
            // pageTitle goes into the head as raw text, so callers supply their own title markup.
            // The body and table are opened here but not closed.
            return @"<!DOCTYPE html PUBLIC "" -//W3C//DTD HTML 4.0 Frameset//EN"" ""http://www.w3.org/TR/REC-html40/frameset.dtd"">"
                                    + Environment.NewLine +
                                    "<html>" + Environment.NewLine +
                                    "<head>" + Environment.NewLine +
                                    pageTitle + Environment.NewLine +
                                    "</head>" + Environment.NewLine +
                                    "<body>" + Environment.NewLine +
                                    tableTop + Environment.NewLine;
        }



        //Get the current directory
        public string getCurrentPath()
        {
            return Directory.GetCurrentDirectory();
        }
        //Build a proper output filename
        public string GetOutputFileName(string inBase, string suffix)
        {
            // No separator is added after the working directory, so inBase needs a leading
            // backslash. On day 5 of March, "\\AM" with ".html" gives "\\AM_5March", then the
            // year, then ".html". The month name follows the current culture.
            return getCurrentPath() + inBase + "_" + DateTime.Now.Day + DateTime.Now.ToString("MMMM") + DateTime.Now.Year + suffix;
        }

        public void WriteLog(string line)
        {
            // Appends one line to log.txt in the working directory. The file is created if
            // missing.
            File.AppendAllText(getCurrentPath() + "\\log.txt", line + Environment.NewLine);
        }

        public void writeToFile(string line, string outputFile)
        {
            // Appends text exactly as given; callers add any line breaks.
            File.AppendAllText(outputFile, line);
        }

        public DataTable CreateFCCAMTable()
        {
            DataTable tempTable = new DataTable();
            tempTable.Columns.Add("freq", typeof(Int16));
            tempTable.Columns.Add("call", typeof(string));
            tempTable.Columns.Add("city", typeof(string));
            tempTable.Columns.Add("state", typeof(string));
            tempTable.Columns.Add("country", typeof(string));
            tempTable.Columns.Add("class", typeof(string));
            tempTable.Columns.Add("dayPower", typeof(string));
            tempTable.Columns.Add("nightPower", typeof(string));
            tempTable.Columns.Add("criticalHours", typeof(string));
            tempTable.Columns.Add("owner", typeof(string));
            tempTable.Columns.Add("currentType", typeof(string));
            return tempTable;
        }

        /// <summary>
        /// C2, C3 and C4 are Int16, the same type GetLowestValue takes.
        /// </summary>
        public DataTable CreatePhoneticTable()
        {
            DataTable tempTable = new DataTable();
            tempTable.Columns.Add("rating", typeof(Int16));
            tempTable.Columns.Add("call", typeof(string));
            tempTable.Columns.Add("city", typeof(string));
            tempTable.Columns.Add("state", typeof(string));
            tempTable.Columns.Add("C2", typeof(Int16));
            tempTable.Columns.Add("C3", typeof(Int16));
            tempTable.Columns.Add("C4", typeof(Int16));
            tempTable.Columns.Add("freq", typeof(double));
            return tempTable;
        }

        public Dictionary<string, string> returnXMLList(string bandType)
        {
            //Directory of xml files
            var xmlDirectory = new DirectoryInfo(getCurrentPath() + "\\references\\");
            //List of names
            var fileList = xmlDirectory.GetFiles().OrderByDescending(p => p.CreationTime).ToArray();
            string fileName = "";
            Dictionary<string, string> myDictionary = new Dictionary<string, string>();
            foreach (FileInfo file in fileList)
            {
                fileName = file.FullName;
                if (Path.GetFileName(fileName).StartsWith(bandType) && (file.FullName.EndsWith("xml")))
                {
                    myDictionary.Add(Path.GetFileName(fileName), fileName);
                }
            }

            return myDictionary;
        }


        /// <summary>
        /// Gives the newest file in references whose name starts with bandType and ends in "xml",
        /// or "" if none does.
        /// </summary>
        public string returnFCCDataSet(string bandType)
        {
            //Directory of xml files
            var xmlDirectory = new DirectoryInfo(getCurrentPath() + "\\references\\");
            //List of names
            var fileList = xmlDirectory.GetFiles().OrderByDescending(p => p.CreationTime).ToArray();
            foreach (FileInfo file in fileList)
            {
                if (Path.GetFileName(file.FullName).StartsWith(bandType) && (file.FullName.EndsWith("xml")))
                    return file.FullName;

            }

            return "";
        }

        /// <summary>
        /// Searches the working directory itself, not references, for names starting with "FMList".
        /// </summary>
        public string returnFCCDataSetFM()
        {
            //Directory of xml files
            var xmlDirectory = new DirectoryInfo(getCurrentPath());
            //List of names
            var fileList = xmlDirectory.GetFiles().OrderByDescending(p => p.CreationTime).ToArray();
            foreach (FileInfo file in fileList)
            {
                if (Path.GetFileName(file.FullName).StartsWith("FMList") && (file.FullName.EndsWith("xml")))
                    return file.FullName;
            }
            //Got to here, didnt find a file...just return blank
            return "";
        }

        private DataTable MakeBaseFMTable()
        {
            DataTable tempTable = new DataTable();
            // freq is Single, so string values such as "101.5" are converted when rows are added.
            tempTable.Columns.Add("freq", typeof(Single));
            tempTable.Columns.Add("call", typeof(string));
            tempTable.Columns.Add("city", typeof(string));
            tempTable.Columns.Add("state", typeof(string));
            tempTable.Columns.Add("owner", typeof(string));
            return tempTable;
        }

        public DataTable getFMTable(List<string[]> curList)
        {
            DataTable tempTable = MakeBaseFMTable();
            string curCall = "";
            foreach (string[] refRecord in curList)
            {
                // Field positions in each record: 1 is call, 2 is frequency, 10 city, 11 state, 12
                // country and 27 owner. Only US and CA records are kept.
                if ((refRecord[12].Trim().Equals("US")) || (refRecord[12].Trim().Equals("CA")))
                {
                    string cTempString = refRecord[1].Trim(); //Call sign
                    // curCall holds the last US or CA call seen, so only back-to-back repeats of a
                    // call are skipped, and the first record of each run wins.
                    if (!cTempString.Equals(curCall))
                    {
                        string fTempString = refRecord[2].Trim(); //Frequency
                        string oTempString = ChangeCase(refRecord[27].Trim()); // Owner
                        oTempString = oTempString.Replace("'", ""); // Remove any single quote marks from owner name
                        // Cuts the last four characters, so "101.5 MHz" becomes "101.5 " and Trim
                        // gives "101.5". This expects a space before "MHz".
                        fTempString = fTempString.Remove(fTempString.Length - 4); //Remove "MHz" suffix from frequency field
                        DataRow dr = tempTable.NewRow();
                        dr["call"] = refRecord[1].Trim(); //Call Sign
                        dr["freq"] = fTempString.Trim(); //freq
                        dr["city"] = ChangeCase(refRecord[10].Trim()); //city
                        dr["state"] = refRecord[11].Trim(); //state
                        dr["owner"] = ChangeCase(oTempString); //Owner Name
                        tempTable.Rows.Add(dr);
                    }
                    curCall = cTempString;
                }
            }
            return tempTable;
        }
        //The table for what's missing in the Topaz page
        private DataTable MakeTopazTable()
        {
            DataTable tempTable = new DataTable();
            tempTable.Columns.Add("freq", typeof(Int16));
            tempTable.Columns.Add("call", typeof(string));
            tempTable.Columns.Add("city", typeof(string));
            tempTable.Columns.Add("state", typeof(string));
            tempTable.Columns.Add("DPower", typeof(string));
            tempTable.Columns.Add("NPower", typeof(string));
            tempTable.Columns.Add("Antenna", typeof(string));
            tempTable.Columns.Add("Format", typeof(string));
            tempTable.Columns.Add("Network", typeof(string));
            tempTable.Columns.Add("Notes", typeof(string));
            return tempTable;
        }

        public void AddCanadaStations(String[] stationArray)
        {
            // A new table replaces the old one on every call, dropping its rows. FillTopazTable
            // then appends.
            TopazTable = MakeTopazTable();
            FillTopazTable(stationArray);
        }

        public void FillTopazTable(String[] stationArray)
        {
            //Define variables for use
            string parseString = "";
            int tempStart = 0;
            string tempF = "";
            string tempC = "";
            string tempCity = "";
            string tempD = "";
            string tempN = "";
            string tempA = "";
            string tempFor = "";
            string tempNet = "";
            string tempNot = "";
            //Loop through lines which is passed to this function as an array
            for (int y = 0; y < stationArray.Length; y++)
            {
                // Each element is handled as the text that followed a "<tr" marker, so the marker
                // is put back before the offsets below are used.
                parseString = "<tr" + stationArray[y];
                // Lines shorter than 100 characters are skipped.
                if (parseString.Length >= 100)
                {
                    tempStart = parseString.IndexOf("<th>");
                    // Takes four characters after the first "<th>". A three-digit value reads as
                    // "540<" and is cut to "540". Only its first character is tested before the
                    // Int16 column converts it.
                    tempF = parseString.Substring(tempStart + 4, 4);
                    if (tempF.EndsWith("<"))
                        tempF = tempF.Substring(0, 3);
                    if (ConfirmNumeric(tempF))
                    {
                        parseString = parseString.Substring(parseString.IndexOf("</th>") + 5);
                        // The call is four characters after 'left">'. If it starts with "<f", it
                        // is read five characters past "red" instead. A three-letter call ending
                        // in "<" is cut to three.
                        tempC = parseString.Substring(parseString.IndexOf("left\">") + 6, 4);
                        if (tempC.StartsWith("<f")) tempC = parseString.Substring(parseString.IndexOf("red") + 5, 4);
                        if (tempC.EndsWith("<"))
                            tempC = tempC.Substring(0, 3);
                        DataRow dr = TopazTable.NewRow();
                        dr["freq"] = tempF;
                        dr["call"] = tempC;
                        // Each later field follows one pattern: move past the next "</th>", skip a
                        // fixed 18- or 17-character cell opening, and read up to the following
                        // "</th>". State is read as two characters at offset 4. The markup must
                        // match these widths exactly, or Substring throws or reads the wrong text.
                        parseString = parseString.Substring(parseString.IndexOf("</th>") + 5);
                        tempCity = parseString.Substring(18);
                        dr["city"] = ChangeCase(tempCity.Substring(0, tempCity.IndexOf("</th>")));
                        parseString = parseString.Substring(parseString.IndexOf("</th>") + 5);
                        dr["state"] = parseString.Substring(4, 2);
                        parseString = parseString.Substring(parseString.IndexOf("</th>") + 5);
                        tempD = parseString.Substring(18);
                        dr["DPower"] = tempD.Substring(0, tempD.IndexOf("</th>"));
                        parseString = parseString.Substring(parseString.IndexOf("</th>") + 5);
                        tempN = parseString.Substring(18);
                        dr["NPower"] = tempN.Substring(0, tempN.IndexOf("</th>"));
                        parseString = parseString.Substring(parseString.IndexOf("</th>") + 5);
                        tempA = parseString.Substring(17);
                        dr["Antenna"] = tempA.Substring(0, tempA.IndexOf("</th>"));
                        parseString = parseString.Substring(parseString.IndexOf("</th>") + 5);
                        tempFor = parseString.Substring(17);
                        dr["Format"] = ChangeCase(tempFor.Substring(0, tempFor.IndexOf("</th>")));
                        parseString = parseString.Substring(parseString.IndexOf("</th>") + 5);
                        tempNet = parseString.Substring(17);
                        dr["Network"] = ChangeCase(tempNet.Substring(0, tempNet.IndexOf("</th>")));
                        parseString = parseString.Substring(parseString.IndexOf("</th>") + 5);
                        tempNot = parseString.Substring(17);
                        dr["Notes"] = tempNot.Substring(0, tempNot.IndexOf("</th>"));
                        TopazTable.Rows.Add(dr);
                    }
                }
            }
        }

        public DataTable returnTopazTable()
        {
            // Null until AddCanadaStations has run.
            return TopazTable;
        }

        public DataTable LoadTableFromXML(string xmlPath)
        {
            DataSet tempDS = new DataSet();
            //Check to ensure the file exists before continuing
            if (!File.Exists(xmlPath)) return null;
            tempDS.ReadXml(xmlPath);
            return tempDS.Tables["Table1"];
        }


    }
}
