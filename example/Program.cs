// The library's example: reads an FCC FM list and writes it as an HTML page, as the rest of the program would.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace DXerTools.Example
{
    class Program
    {
        static void Main(string[] args)
        {
            Common common = new Common();
            List<string[]> records = new List<string[]>();
            // Each line of the file named by the first argument becomes one record, its fields
            // split at every '|' character.
            foreach (string line in File.ReadAllLines(args[0]))
                records.Add(line.Split('|'));
            // The rows are read below by the column names freq, call, city, state and owner.
            DataTable fmTable = common.getFMTable(records);

            string outputFile = common.GetOutputFileName("\\FMList", ".html");
            common.writeToFile(common.getPageTop("<title>FM List</title>"), outputFile);
            // The header cells follow the same order as the cells of each station row written in
            // the loop below.
            common.writeToFile("<tr><th>FQ</th><th>Call</th><th>City</th><th>State</th><th>Owner</th></tr>" + Environment.NewLine, outputFile);
            foreach (DataRow dr in fmTable.Rows)
                common.writeToFile("<tr><td>" + dr["freq"] + "</td><td>" + dr["call"] + "</td><td>" + dr["city"] + "</td><td>" + dr["state"] + "</td><td>" + dr["owner"] + "</td></tr>" + Environment.NewLine, outputFile);
            // This is written after the last station row, so the closing tags end the page.
            common.writeToFile("</table>" + Environment.NewLine + "</body>" + Environment.NewLine + "</html>" + Environment.NewLine, outputFile);
            // The logged count equals the number of table rows the loop wrote.
            common.WriteLog("Wrote " + fmTable.Rows.Count + " stations to " + outputFile);
        }
    }
}
