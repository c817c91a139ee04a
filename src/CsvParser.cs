/*
 * Splits CSV text into rows and fields. CsvSheet reads the text line by line and builds a CsvRow
 * from each line using the comma separator. CsvRow splits on the separator, then re-joins the
 * pieces that belong to one double-quoted field and drops the outer quotes. Both classes keep
 * their parsed items in a private list and expose them through Count, an indexer and enumeration,
 * with no way to change them after construction.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class CsvRow : IEnumerable<string>
{
    private static readonly char[] defaultSeparator = { ',' };
    private List<string> itemList;
    public CsvRow(string textRow)
    {
		
        itemList = new List<string>();
        string[] items = textRow.Split(defaultSeparator);
        string itemString = string.Empty;
        bool separateFlag = false;
        // Pieces are glued back together, separator included, while separateFlag is set. For
        // a,"b,c",d the split gives a, "b and c"; "b opens a field and c" closes it, so the row
        // becomes a, b,c and d. If a quote never closes, the text gathered after it is never
        // added.
        foreach (string item in items)
        {
            if (separateFlag) { itemString += defaultSeparator[0]; }
            itemString += item;
            if (!separateFlag && item.StartsWith("\"")) 
            {
                separateFlag = true;
                itemString = itemString.Substring(1);
            }
            if (separateFlag && item.EndsWith("\"")) 
            {
                separateFlag = false;
                itemString = itemString.Substring(0, itemString.Length - 1);
            }
            if (!separateFlag) 
            {
                itemList.Add(itemString);
                itemString = string.Empty;
            }
        }
    }
    /// <summary>
    /// Same algorithm as the comma constructor, but with a separator chosen by the caller.
    /// </summary>
    public CsvRow(string textData, char separator)
    {
		
        itemList = new List<string>();
        string[] items = textData.Split(separator);
        string itemString = string.Empty;
        bool separateFlag = false;
        foreach (string item in items)
        {
            if (separateFlag) { itemString += separator; }
            itemString += item;
            if (!separateFlag && item.StartsWith("\"")) 
            {
                separateFlag = true;
                itemString = itemString.Substring(1);
            }
            if (separateFlag && item.EndsWith("\"")) 
            {
                separateFlag = false;
                itemString = itemString.Substring(0, itemString.Length - 1);
            }
            if (!separateFlag) 
            {
                itemList.Add(itemString);
                itemString = string.Empty;
            }
        }
    }
   
    public int Count
    {
        get { return itemList.Count; }
    }
    public string this[int index]
    {
        get { return itemList[index]; }
    }
    public IEnumerator<string> GetEnumerator()
    {
        foreach (string item in itemList)
        {
            yield return item;
        }
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
public class CsvSheet : IEnumerable<CsvRow>
{
    private List<CsvRow> csvRowList;
    /// <summary>
    /// ReadLine splits at line breaks before CsvRow sees the text, so a quoted field cannot span
    /// lines. An empty line still yields a row with one empty field.
    /// </summary>
    public CsvSheet(string textData)
    {
        using (StringReader csvReader = new StringReader(textData))
        {
            csvRowList = new List<CsvRow>();
            string rowData = csvReader.ReadLine();
            while (rowData != null)
            {
                csvRowList.Add(new CsvRow(rowData));
                rowData = csvReader.ReadLine();
            }
        }
    }
    public int Count
    {
        get { return csvRowList.Count; }
    }
    public CsvRow this[int index]
    {
        get { return csvRowList[index]; }
    }
    public IEnumerator<CsvRow> GetEnumerator()
    {
        foreach (CsvRow item in csvRowList)
        {
            yield return item;
        }
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
