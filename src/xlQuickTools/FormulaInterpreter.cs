/*
 * Builds a display string from two parallel renderings of one formula. The first text is split
 * after each operator, separator or space. Segments that differ from the matching segment of the
 * second text are wrapped in <color> tags, taking the seven colors in turn, and equal segments are
 * copied plain. IndicesSymbols supplies the split positions; TransformedFormula compares, tags and
 * wraps lines at 150 visible characters with an indented continuation, ending with ". . ." at the
 * line cap. DoFromStringLines wraps a plain value the same way, capped at seven lines.
 */
using System;
using System.Collections.Generic;

namespace AddinExpress.AddIns.xlQuickTools
{
    class FormulaInterpreter
    {
        /// <summary>
        /// colorIndex walks these seven names and is reset to 0 after index 6, so an eighth
        /// differing segment reuses Blue.
        /// </summary>
        private string[] colorRange = { "Blue","Green", "DarkOrchid", "Maroon", "LimeGreen", "OrangeRed", "MediumVioletRed"};

        /// <summary>
        /// Every character here ends a segment, including the space, so spaces in a formula also
        /// split it.
        /// </summary>
        private const string keySymbols = "=-+*/()<>^,%;& ";
        /// <summary>
        /// Eight spaces placed before each continuation line; they are not counted in the
        /// 150-character line length.
        /// </summary>
        private string indentation = "        ";
        private int maxLines = 20;

        /// <summary>
        /// Returns the first text with differing segments colored and sets line to the number of
        /// display lines. Example: A1 "=A1+B2" and RC "=R1C1+R2C2" give split ends [1,4] and [1,6];
        /// "=" matches and is copied, "A1+" differs from "R1C1+" and becomes
        /// &lt;color="Blue"&gt;A1&lt;/color&gt;+, and the tail "B2" against "R2C2" becomes
        /// &lt;color="Green"&gt;B2&lt;/color&gt;.
        /// </summary>
        public string TransformedFormula(string A1, string RC, out int line)
        {
            int[] indexA1 = IndicesSymbols(A1);
            int[] indexRC = IndicesSymbols(RC);
            string tempA1, tempRC;
            string modifiedString = string.Empty;
            int i1, i2;

            int colorIndex = 0;            
            int lineCounter = 1;
            // Counts only formula characters on the current line; tags and indentation are left
            // out.
            int lineLength = 0;

            int position1 = 0;
            int position2 = 0;
            
            // Segments can be paired only when both texts split into the same number of pieces;
            // otherwise the else branch copies the first text without color.
            if (indexA1.Length == indexRC.Length & indexA1.Length > 0)
            {
                for (int k = 0; k < indexA1.Length; k++)
                {
                    // Each segment runs from the previous split end up to and including the next
                    // symbol, because the stored positions are one past the symbol.
                    tempA1 = A1.Substring(position1, indexA1[k] - position1);
                    tempRC = RC.Substring(position2, indexRC[k] - position2);

                    if (tempA1 == tempRC)
                    {
                        if ((lineLength + tempA1.Length) <= 150)
                        {
                            modifiedString += tempA1;
                            lineLength += tempA1.Length;
                        }
                        else
                        {
                            // An equal segment longer than 150 characters is cut into
                            // 150-character pieces, one per new line, until the rest fits or the
                            // line cap is reached.
                            while (lineCounter <= maxLines)
                            {
                                if (lineCounter == maxLines)
                                {
                                    line = lineCounter;
                                    return modifiedString += ". . .";
                                }
                                else
                                {
                                    if (tempA1.Length <= 150)
                                    {
                                        modifiedString += Environment.NewLine + indentation + tempA1;
                                        lineCounter++;
                                        lineLength = tempA1.Length;
                                        break;
                                    }
                                    else
                                    {
                                        modifiedString += Environment.NewLine + indentation + tempA1.Substring(0, 150);
                                        tempA1 = tempA1.Remove(0, 150);
                                        lineCounter++;
                                        lineLength = tempA1.Length;

                                        if (tempA1.Length == 0)
                                            break;
                                    }
                                }
                            }
                        }
                    }// End of when A1 range is equel RC range
                    else if (tempA1.Length == 1)
                    {
                        if ((lineLength + tempA1.Length) <= 150)
                        {
                            // A one-character differing segment is the symbol alone, so the whole
                            // character goes inside the tag.
                            modifiedString += "<color=\"" + colorRange[colorIndex] + "\">" + tempA1 + "</color>";
                            lineLength += tempA1.Length;
                        }
                        else
                        {
                            if (lineCounter == maxLines)
                            {
                                line = lineCounter;
                                return modifiedString += ". . .";
                            }
                            else
                            {
                                modifiedString += Environment.NewLine + indentation + "<color=\"" + colorRange[colorIndex] + "\">" + tempA1 + "</color>";
                                lineCounter++;
                                lineLength = tempA1.Length;
                            }

                        }

                        // Only differing segments use up a color, so equal segments do not shift
                        // the sequence.
                        colorIndex++;
                    }
                    else
                    {
                        if ((lineLength + tempA1.Length) <= 150)
                        {
                            // The trailing symbol is kept outside the tag so only the text before
                            // it is colored.
                            modifiedString += "<color=\"" + colorRange[colorIndex] + "\">" + tempA1.Substring(0, tempA1.Length - 1) + "</color>" + tempA1.Substring(tempA1.Length - 1);
                            lineLength += tempA1.Length;
                        }
                        else
                        {
                            if (lineCounter == maxLines)
                            {
                                line = lineCounter;
                                return modifiedString += ". . .";
                            }
                            else
                            {
                                modifiedString += Environment.NewLine + indentation + "<color=\"" + colorRange[colorIndex] + "\">" + tempA1.Substring(0, tempA1.Length - 1) + "</color>" + tempA1.Substring(tempA1.Length - 1);
                                lineCounter++;
                                lineLength = tempA1.Length;
                            }
                        }

                        colorIndex++;
                    }// End of when A1 range is NOT equel RC range

                    position1 = indexA1[k];
                    position2 = indexRC[k];

                    if (colorIndex > 6)
                        colorIndex = 0;
                }

                // True when text follows the last symbol; that remainder is compared like a
                // segment but has no trailing symbol, so it is colored whole.
                if (indexA1[indexA1.Length - 1] < A1.Length) //not the last sequence of matching characters
                {
                    i1 = indexA1[indexA1.Length - 1];
                    i2 = indexRC[indexRC.Length - 1];

                    tempA1 = A1.Substring(i1, A1.Length - i1);
                    tempRC = RC.Substring(i2, (RC.Length - i2));

                    if (tempA1 == tempRC)
                    {
                        if ((lineLength + tempA1.Length) <= 150)
                        {
                            modifiedString += tempA1;
                        }
                        else
                        {
                            while (lineCounter <= maxLines)
                            {
                                if (lineCounter == maxLines)
                                {
                                    modifiedString += ". . .";
                                    break;
                                }
                                else
                                {
                                    if (tempA1.Length <= 150)
                                    {
                                        modifiedString += Environment.NewLine + indentation + tempA1;
                                        lineCounter++;
                                        break;
                                    }
                                    else
                                    {
                                        modifiedString += Environment.NewLine + indentation + tempA1.Substring(0, 150);
                                        tempA1 = tempA1.Remove(0, 150);
                                        lineCounter++;

                                        if (tempA1.Length == 0)
                                            break;
                                    }
                                }
                            }
                        }
                    }// End of when A1 range is equel RC range
                    else if ((lineLength + tempA1.Length) <= 150)
                        modifiedString += "<color=\"" + colorRange[colorIndex] + "\">" + tempA1 + "</color>";
                    else if (lineCounter == maxLines)
                        modifiedString += ". . .";
                    else
                    {
                        modifiedString += Environment.NewLine + indentation + "<color=\"" + colorRange[colorIndex] + "\">" + tempA1 + "</color>";
                        lineCounter++;
                    }
                }
            }// End of if indexA1.Length == indexRC.Length & indexA1.Length > 0
            else
            {
                // The first text is emitted segment by segment with the same wrapping, but nothing
                // is compared or colored.
                for (int k = 0; k < indexA1.Length; k++)
                {
                    tempA1 = A1.Substring(position1, indexA1[k] - position1);

                    if ((lineLength + tempA1.Length) <= 150)
                    {
                        modifiedString += tempA1;
                        lineLength += tempA1.Length;
                    }
                    else
                    {
                        if (lineCounter == maxLines)
                        {
                            line = lineCounter;
                            return modifiedString += ". . .";
                        }
                        else
                        {
                            modifiedString += Environment.NewLine + indentation + tempA1;
                            lineCounter++;
                            lineLength = tempA1.Length;
                        }
                    }

                    position1 = indexA1[k];
                }

                if (indexA1[indexA1.Length - 1] < A1.Length) //not the last sequence of matching characters
                {
                    i1 = indexA1[indexA1.Length - 1];

                    tempA1 = A1.Substring(i1, (A1.Length - i1));

                    if ((lineLength + tempA1.Length) <= 150)
                        modifiedString += tempA1;
                    else if (lineCounter == maxLines)
                        modifiedString += ". . .";
                    else
                    {
                        modifiedString += Environment.NewLine + indentation + tempA1;
                        lineCounter++;
                    }
                }
            }// End of - when there is no matching occurs

            line = lineCounter;
            return modifiedString;
        }

        /// <summary>
        /// Returns the 1-based position of the earliest key symbol, which equals the length of the
        /// prefix ending with it, or -1 if none occurs; "SUM(A1)" gives 4.
        /// </summary>
        public int SymbolIndex(string searchString)  //return tha index of the first key symbol
        {
            int[] indexSymbols = new int[0];
            int j = 0;

            for (int i = 0; i < keySymbols.Length; i++)
            {
                if (searchString.IndexOf(keySymbols[i]) > -1)
                {
                    Array.Resize(ref indexSymbols, j + 1);
                    indexSymbols[j] = (searchString.IndexOf(keySymbols[i].ToString()) + 1);
                    j++;
                }
            }

            if (indexSymbols.Length > 0)
            {
                Array.Sort(indexSymbols);
                return indexSymbols[0];
            }
            else return -1;
        }

        /// <summary>
        /// Returns the sorted 1-based positions of every occurrence of each key symbol, each being
        /// the exclusive end of a segment that ends with that symbol.
        /// </summary>
        public int[] IndicesSymbols(string searchString)  //return all key symbols
        {
            int[] indexSymbols = new int[0];
            int j = 0;

            for (int i = 0; i < keySymbols.Length; i++)
            {
                int n = 0;

                while (searchString.IndexOf(keySymbols[i], n) > -1)
                {
                    // n moves one past the found symbol, so the next search starts after it and n
                    // is the value stored.
                    n = (searchString.IndexOf(keySymbols[i], n) + 1);
                    // A '-' right after '[' is not a split point, so a bracketed offset such as
                    // [-1] stays in one segment; the n != 1 check keeps Substring from starting at
                    // -1.
                    if (n != 1)
                        if (keySymbols[i].ToString() == "-" && searchString.Substring(n - 2, 1) == "[")
                            continue;

                    Array.Resize(ref indexSymbols, j + 1);
                    indexSymbols[j] = n;
                    j++;
                }
            }

            if (indexSymbols.Length > 0)
                Array.Sort(indexSymbols);

            return indexSymbols;
        }

        /// <summary>
        /// Cuts Value into 150-character lines joined by a newline and indentation and returns the
        /// line count through Line. Example: 1000 characters give seven lines, the last holding
        /// 100; 1200 characters fill seven full lines with 150 left, so ". . ." is appended
        /// instead.
        /// </summary>
        public string DoFromStringLines(string Value, out int Line)
        {
            string result = string.Empty;
            int lineCount = 1;
            if (Value.Length > 150)
            {
                result = Value.Substring(0, 150);
                Value = Value.Remove(0, 150);

                // Stops once fewer than 150 characters remain or seven lines exist, leaving any
                // rest to the check below.
                while (Value.Length >= 150 & lineCount < 7)
                {
                    result += Environment.NewLine + indentation + Value.Substring(0, 150);
                    Value = Value.Remove(0, 150);
                    lineCount++;
                }

                if (Value.Length > 0)
                {
                    if (lineCount == 7)
                        result += ". . .";
                    else
                    {
                        result += Environment.NewLine + indentation + Value;
                        lineCount++;
                    }
                }
            }
            else
                result = Value;

            Line = lineCount;
            return result;
        }

    }
}
