/*
 * Formats rows of strings as fixed-width text for debug output.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class DebugTools
{
    public static string TableToString(
        int cellWidth,
        IEnumerable<IEnumerable<string>> table,
        char separator = '|')
    {
        var sb = new StringBuilder();

        foreach (var line in table)
        {
            foreach (var el in line)
            {
                sb.Append(el);
                // Pads cells shorter than cellWidth with spaces. Longer cells are left whole and
                // push later columns right.
                sb.Append(' ', Mathf.Max(cellWidth - el.Length, 0));

                // Every cell, including the last in a row, is followed by " | ". For example, with
                // width 4, "ab" becomes "ab   | ".
                sb.Append(' ');
                sb.Append(separator);
                sb.Append(' ');
            }
            sb.AppendLine();
        }

        return sb.ToString();
    }
}
