/*
 * Represents one freehand stroke: a colour index, whether it is drawn as solid or dotted lines,
 * whether its end is marked, and its points in unzoomed coordinates. Map_area builds a stroke
 * empty and adds points to it, or rebuilds one from its XML form or from its compact string form.
 * ToXML and ToString produce those two forms. Compress thins out points along nearly straight runs
 * before a finished stroke is stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace cooperative_whiteboard.data
{
    public class stroke
    {
        /// <summary>
        /// Index passed to NumberToColor; values outside 0 to 5 draw blue.
        /// </summary>
        public int color;
        public Boolean drawlines;
        /// <summary>
        /// True for strokes built by the empty constructor; both parsing constructors overwrite it.
        /// </summary>
        public Boolean endmark = true;
        public List<Point> points;

        public stroke()
        {
            points = new List<Point>();
        }

        ~stroke()
        {
            points.Clear();
        }

        /// <summary>
        /// Expects the color, DrawLines and EndMark attributes and point children carrying X and Y,
        /// as ToXML writes them; a missing attribute throws NullReferenceException.
        /// </summary>
        public stroke(XElement init_data)
        {
            points = new List<Point>();
            color = Convert.ToInt32(init_data.Attribute("color").Value);
            drawlines = Convert.ToBoolean(init_data.Attribute("DrawLines").Value);
            endmark = Convert.ToBoolean(init_data.Attribute("EndMark").Value);
            foreach (var p in init_data.Elements())
            {
                points.Add(new Point(Convert.ToInt32(p.Attribute("X").Value), 
                                     Convert.ToInt32(p.Attribute("Y").Value)));
            }
        }
        /// <summary>
        /// Accepts the string with or without its "&lt;S:" and ":S&gt;" delimiters. Text that
        /// matches neither form leaves an empty stroke with colour 0, drawlines false and endmark
        /// true.
        /// </summary>
        public stroke(String init_data)
        {
            points = new List<Point>();

            //<S:0,1,1_ab1,cd3;000,005;:S>
            String expression = @"<S:(\d)+,(\d)+,(\d)+_(.*):S>";
            // Each point is two hex numbers followed by a semicolon, so "0d2,0d1;" becomes (210,
            // 209).
            String point_expression = @"([0-9a-f]{3,8}),([0-9a-f]{3,8});";

            Regex regex = new Regex(expression, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            Regex regex_points = new Regex(point_expression, RegexOptions.IgnoreCase | RegexOptions.Compiled);

            Match m = regex.Match(init_data);

            if (!m.Success)
            {
                // Retries with the delimiters added, because the whiteboard parser passes only the
                // inner text.
                m = regex.Match("<S:" + init_data + ":S>");
                if (!m.Success)
                {
                    return;
                }
            }

            color = Convert.ToInt32(m.Groups[1].Value);
            // A flag is true only for the value 1; any other digit gives false.
            drawlines = Convert.ToInt32(m.Groups[2].Value) == 1;
            endmark = Convert.ToInt32(m.Groups[3].Value) == 1;


            Match m2 = regex_points.Match(m.Groups[4].Value);
            while (m2.Success)
            {
                int x = Convert.ToInt32("0x" + m2.Groups[1].Value, 16);
                int y = Convert.ToInt32("0x" + m2.Groups[2].Value, 16);

                points.Add(new Point(x, y));
                
                m2 = m2.NextMatch();
            }
        }

        /// <summary>
        /// removes unecessary points
        /// </summary>
        public void Compress() 
        {
            // The first pass stores in slopes[k] the slope of the segment that ends at point k:
            // near-vertical segments (|dx| < 2) get infinity, near-horizontal ones (|dy| < 2) get
            // 0, and all others get dy/dx. The second pass removes a middle point when its
            // outgoing slope equals its incoming slope or differs from it by less than 0.2. For
            // example, (1,1),(11,11),(21,21) has slopes 1 and 1, so (11,11) is removed.
            if (points.Count > 2)
            {
                Point prev_point, last_point;
                prev_point = new Point();
                last_point = new Point();
                float[] slopes = new float[points.Count];
                int count = 1; // first slope doesn't make sense, copy second value
                slopes[0] = 1;                

                foreach(var point in points)
                {
                    prev_point = last_point;
                    last_point = point;
                    if (!prev_point.IsEmpty)
                    {
                        if (Math.Abs(prev_point.X - last_point.X) < 2)
                        {
                            slopes[count] = float.PositiveInfinity;
                            count++;
                        }
                        else if (Math.Abs(prev_point.Y - last_point.Y) < 2)
                        {
                            slopes[count++] = 0;
                        }
                        else
                        {
                            slopes[count++] = ((float)prev_point.Y - last_point.Y) / ((float)prev_point.X - last_point.X);
                        }
                    }                    
                }
                
                count = 0;
                float last_slope = 0;
                // Points are removed from the list during the loop, and changing a List while a
                // foreach is running over it would throw InvalidOperationException.
                foreach(var point in new List<Point>(points)) // must iterate a deep copy
                {
                    if (count == 0)
                    {
                        count++;
                        continue;
                    }

                    if (count == 1)
                    {
                        last_point = point;
                        last_slope = slopes[1];
                        count++;
                        continue;
                    }

                    // The == test is what merges runs of near-vertical segments, since infinity
                    // minus infinity is NaN and fails the tolerance test.
                    if (slopes[count] == last_slope || Math.Abs(slopes[count]-last_slope) < 0.2)
                    {
                        points.Remove(last_point);
                    }

                    last_slope = slopes[count];

                    count++;

                    last_point = point;                    
                }
            }          
        }

        public static Color NumberToColor(int ncolor)
        {
            Color color;
            switch (ncolor)
            {
                case 0: color = Color.Blue; break;
                case 1: color = Color.Red; break;
                case 2: color = Color.Green; break;
                case 3: color = Color.Black; break;
                case 4: color = Color.Pink; break;
                case 5: color = Color.Purple; break;
                // Unknown indices fall back to the same colour as index 0.
                default: color = Color.Blue; break;
            }
            return color;
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            // The header fields are decimal and the points are three-digit uppercase hex: colour 3
            // with lines on, no end mark and point (210,85) gives "<S:3,1,0_0D2,055;:S>".
            result.AppendFormat("<S:{0},{1},{2}_",
                color, drawlines?1:0, endmark?1:0);

            foreach (var point in points)
            {
                result.AppendFormat("{0},{1};", point.X.ToString("X3"), point.Y.ToString("X3"));
            }
            result.Append(":S>");
            return result.ToString();
        }

        
        public static String RegExp()
        {
            // The lookarounds and lazy match make each match the inner text of one stroke, without
            // its delimiters.
            return @"((?<=<S:).*?(?=:S>))";
        }

        public XElement ToXML()
        {
            XElement xmlData = new XElement("Stroke");

            xmlData.Add(new XAttribute("color", color));
            xmlData.Add(new XAttribute("DrawLines", drawlines));
            // Attribute names must match the ones the XElement constructor reads.
            xmlData.Add(new XAttribute("EndMark", endmark));

            foreach (var point in points)
            {
                XElement temp = new XElement("point");

                temp.Add(new XAttribute("X", point.X));
                temp.Add(new XAttribute("Y", point.Y));

                xmlData.Add(temp);
            }
            
            return xmlData;
        }
    }
}
