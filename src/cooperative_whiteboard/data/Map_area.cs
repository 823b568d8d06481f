/*
 * Holds the whiteboard's drawing state for one PictureBox: an optional background bitmap, a stack
 * of finished strokes and the stroke now being drawn. Points arrive through
 * AddPointToCurrentStroke in screen coordinates and are stored with the zoom removed; EndStroke
 * compresses the stroke and pushes it. Refresh only invalidates the box, and the actual painting
 * happens in Redraw, which must be called from the box's paint event and replays every stroke
 * scaled by the zoom level. The stack is locked on each access because other threads push and pop
 * strokes while the UI thread paints. The state can be written and read both as a compact string
 * and as XML, and each form carries strokes oldest first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;

namespace cooperative_whiteboard.data
{
    public class Map_area: IDisposable
    {
        private Graphics g;

        /// <summary>
        /// Newest stroke on top; enumerating a Stack yields newest first, so the serializers
        /// reverse it to write oldest first, and readers push in that order to rebuild the same
        /// stack.
        /// </summary>
        private Stack<stroke> strokes;

        private stroke current_stroke;
        /// <summary>
        /// The stroke most recently finished locally; stroke does not override Equals, so
        /// PushStroke skips only this exact instance.
        /// </summary>
        private stroke last_stroke;

        private String picture_filename;

        /// <summary>
        /// Owned here: disposed when replaced and in Dispose(true).
        /// </summary>
        private Bitmap current_bitmap;

        // to change the size of the picture without destroying the original image
        private int zmLevel = 100;
        private bool resize_required;
        /// <summary>
        /// Unzoomed width and height of the box; Zoom scales from these, not from the current size.
        /// </summary>
        private int pb_width; 
        private int pb_height;

        private PictureBox pb;

        /// <summary>
        /// Dispose(false) releases nothing, because the bitmap is only released on the disposing
        /// path.
        /// </summary>
        ~Map_area()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (current_bitmap != null)
                {
                    current_bitmap.Dispose();
                    current_bitmap = null;
                }
            }
        }

        public Map_area(PictureBox p)
        {
            strokes = new Stack<stroke>();

            pb = p;
            // Used only for the initial clear; Redraw replaces this with the paint event's
            // Graphics on every paint.
            g = pb.CreateGraphics();
            g.Clear(Color.White);

            

            Refresh();
        }

        public void Refresh()
        {            
            //Network threads refresh too, and only the picture box's own thread may change it
            if (pb.InvokeRequired)
            {
                // BeginInvoke queues the invalidate on the UI thread and returns without waiting
                // for it.
                pb.BeginInvoke(new MethodInvoker(pb.Invalidate));
            }
            else
            {
                pb.Invalidate();
            }
        }

        public String Picture()
        {
            return picture_filename;
        }

        /// <summary>
        /// Loads the bitmap from the given path and sizes the box to it at once, recording that
        /// size as the unzoomed base; Redraw checks the size again while resize_required is set.
        /// </summary>
        public void SetPicture(String picture)
        {
            resize_required = true;

            if (current_bitmap != null)
            {
                current_bitmap.Dispose();
            }
            current_bitmap = new Bitmap(picture);

            picture_filename = picture;

            if (pb.Size != current_bitmap.Size)
            {
                pb.Size = current_bitmap.Size;
                pb_height = pb.Height;
                pb_width = pb.Width;
            }

            Refresh();
        }

        public void Clear()
        {
            // Also drops any stroke in progress, so the next point starts a new stroke.
            current_stroke = null;
            lock (strokes)
            {
                strokes.Clear();
            }
            Refresh();
        }

        /// <summary>
        /// Disposes whatever is assigned to the PictureBox's Image property, forgets the background
        /// path and bitmap, then clears all strokes.
        /// </summary>
        public void Reset()
        {
            if (pb.Image != null)
            {
                pb.Image.Dispose();
            }
            picture_filename = null;
            current_bitmap = null;

            Clear();
        }

        public void Redraw(PaintEventArgs e)
        {
            // The paint event's Graphics is valid only during this call, and every later drawing
            // in this method goes through it.
            g = e.Graphics;

            if (current_bitmap != null)
            {
                if (resize_required)
                {
                    if (pb.Size != current_bitmap.Size)
                    {
                        pb.Size = current_bitmap.Size;
                        pb_height = pb.Height;
                        pb_width = pb.Width;

                        g.Clip = new Region(new Rectangle(new Point(0, 0), current_bitmap.Size));
                        // Cleared only when the sizes differed; if they already matched, the flag
                        // stays set and the check repeats on later paints.
                        resize_required = false;
                    }
                }

                g.InterpolationMode = InterpolationMode.NearestNeighbor;

                // Stretches the bitmap to the current box size, so zooming enlarges it;
                // nearest-neighbour sampling keeps enlarged pixels blocky rather than blurred.
                g.DrawImage(current_bitmap, 0, 0, pb.Width, pb.Height);
            }

            // protection against empty startup containers
            if (pb_height == 0)
            {
                pb_height = pb.Height;
                pb_width = pb.Width;
            }

            lock (strokes)
            {
                foreach (var drawing in strokes)
                {
                    // The stored colour index is mapped through stroke.NumberToColor and drawn
                    // with a 3-pixel pen; strokes without drawlines are drawn dotted.
                    Brush mybrush = new SolidBrush(stroke.NumberToColor(drawing.color));

                    Pen mypen = new Pen(mybrush, 3);

                    Point last = new Point();

                    if (!drawing.drawlines)
                    {
                        mypen.DashStyle = DashStyle.Dot;
                    }

                    Point last2 = new Point();
                    foreach (var point in drawing.points)
                    {
                        // Each point is joined to the one before it. The first point has no
                        // predecessor, and a stored point at (0,0) also counts as empty, so no
                        // segment is drawn starting from it.
                        last2 = last;
                        last = point;
                        if (!last2.IsEmpty)
                        {
                            // Stored points are unzoomed; at zoom 150 the point (20,40) is drawn
                            // at (30,60).
                            int x1 = Convert.ToInt32(last2.X * (zmLevel / 100.0));
                            int x2 = Convert.ToInt32(last.X* (zmLevel / 100.0));
                            int y1 = Convert.ToInt32(last2.Y * (zmLevel / 100.0));
                            int y2 = Convert.ToInt32(last.Y * (zmLevel / 100.0));
                            g.DrawLine(mypen, x1, y1, x2, y2);
                        }
                    }
                    // The end mark is a 10-pixel disc centred on the stroke's last point.
                    if (drawing.endmark)
                    {
                        g.FillEllipse(mybrush, Convert.ToInt32(last.X * (zmLevel / 100.0)) - 5,
                                               Convert.ToInt32(last.Y * (zmLevel / 100.0)) - 5, 10, 10);
                    }
                }
            }
        }

        /// <summary>
        /// level is a percentage of the base size: a 640x480 base at level 50 gives a 320x240 box.
        /// </summary>
        public void Zoom(int level)
        {
            zmLevel = level;
            pb.Size = new Size(Convert.ToInt32(pb_width * (level / 100.0)),
                               Convert.ToInt32(pb_height * (level / 100.0)));
            pb.SizeMode = PictureBoxSizeMode.StretchImage;
            Refresh();
        }

        public void Pan(Point delta)
        {
            // Moves the box opposite to delta: from (0,0), a delta of (5,-3) puts it at (-5,3).
            pb.Location = new Point(pb.Location.X - delta.X, pb.Location.Y - delta.Y);
        }

        public void Pan()
        {
            pb.Location = new Point(0, 0);
        }

        /// <summary>
        /// Colour, line style and end mark are taken only from the call that starts a stroke. X and
        /// Y are divided by the zoom factor before storing, so at zoom 200 the point (100,50) is
        /// stored as (50,25). The 5-pixel dot is painted directly on the box as immediate feedback
        /// and is not kept; the next repaint shows the finished stroke instead.
        /// </summary>
        public void AddPointToCurrentStroke(int current_color, bool draw_lines, bool add_endmark, int X, int Y)
        {
            // create and initialize new stroke
            if (current_stroke == null)
            {
                current_stroke = new stroke();
                current_stroke.color = current_color;
                current_stroke.drawlines = draw_lines;
                current_stroke.endmark = add_endmark;
            }
            // undo zoom
            int x1 = X;
            int y1 = Y;
            if (zmLevel != 100)
            {
                x1 = Convert.ToInt32(X / (zmLevel / 100.0));
                y1 = Convert.ToInt32(Y / (zmLevel / 100.0));
            }
            Console.WriteLine("obtained {0}, {1}, Mapped {2},{3}, zoomlevel {4}", 
                                            X, Y, x1, y1, zmLevel);
            current_stroke.points.Add(new Point(x1, y1));

            pb.CreateGraphics().FillEllipse(new SolidBrush(stroke.NumberToColor(current_stroke.color)), X, Y, 5, 5);
        }

        public void EndStroke()
        {
            // perform additional compression before adding to stroke stack
            current_stroke.Compress();

            lock (strokes)
            {
                strokes.Push(current_stroke);
            }

            // Remembered so that PushStroke can ignore this same instance if it is handed back.
            last_stroke = current_stroke;    

            current_stroke = null;

            Refresh();
        }

        /// <summary>
        /// Does not refresh; the caller must call Refresh to show the pushed stroke.
        /// </summary>
        public void PushStroke(stroke s)
        {
            if (!Object.Equals(s, last_stroke))
            {
                lock (strokes)
                {
                    strokes.Push(s);
                }
            }
        }

        /// <summary>
        /// Removes the newest stroke, whichever side drew it.
        /// </summary>
        public void PopStroke()
        {
            lock (strokes)
            {
                if (strokes.Count > 0)
                {
                    strokes.Pop();

                    Refresh();
                }
            }
        }

        public stroke LastStroke()
        {
            return last_stroke;
        }

        /// <summary>
        /// Data Exchange
        /// </summary>

        // String Serialization
        //<wb:280,1e0;<S:3,1,0_0d2,0d1;000,055;:S><S:3,1,1_0bd,055;0d3,055;:S>:wb>
        public override string ToString()
        {
            StringBuilder result = new StringBuilder();

            // X3 writes uppercase hexadecimal padded to at least three digits; the parser accepts
            // either case.
            result.AppendFormat("<wb:{0},{1};", 
                pb.Size.Width.ToString("X3"), 
                pb.Size.Height.ToString("X3"));
            lock (strokes)
            {
                foreach (var str in strokes.Reverse())
                {
                    result.Append(str.ToString());
                }
            }
            result.Append(":wb>");

            return result.ToString();
        }

        public void PopulateFromString(String data)
        {
            // The greedy body group runs to the last ":wb>". Input without the header leaves the
            // size groups empty, and the hex conversion then throws.
            String expression = @"<wb:([0-9a-f]{3,8}),([0-9a-f]{3,8});(.*):wb>";

            Regex regex = new Regex(expression, RegexOptions.IgnoreCase | RegexOptions.Compiled);

            Match m = regex.Match(data);

            Int32 width = Convert.ToInt32("0x" + m.Groups[1].Value, 16);
            Int32 height = Convert.ToInt32("0x" + m.Groups[2].Value, 16);
            
            // Invoke runs the reset and resize on the UI thread and waits for them, so the old
            // strokes are gone before the new ones are pushed below.
            pb.Invoke(new MethodInvoker(() =>
            {
                Reset();

                pb_height = height;
                pb_width = width;        
                pb.Size = new Size(pb_width, pb_height);
            }));

            expression = stroke.RegExp();

            regex = new Regex(expression, RegexOptions.IgnoreCase);

            // stroke.RegExp matches the text between "<S:" and ":S>" without the delimiters, and
            // the stroke string constructor adds them back before parsing.
            Match n = regex.Match(m.Groups[3].Value);
            
            lock (strokes)
            {
                while(n.Success)
                {               
                    strokes.Push(new stroke(n.Value));
                
                    n = n.NextMatch();
                }
            }

            Refresh();
        }
      
        /// <summary>
        /// Xml serialization
        /// </summary>

        public XElement ToXML()
        {
            // Root attributes hold the box size and the background path, with an empty string when
            // there is none; stroke children follow, oldest first.
            XElement xmlData = new XElement("CoopWhiteBoard");

            String pic = "";
            if (picture_filename != null)
            {
                pic = picture_filename;
            }
            xmlData.Add(new XAttribute("Width", pb.Size.Width));
            xmlData.Add(new XAttribute("Height", pb.Size.Height));
            xmlData.Add(new XAttribute("IMG_filename", pic));

            lock (strokes)
            {
                foreach (var stroke in strokes.Reverse())
                {
                    xmlData.Add(stroke.ToXML());
                }
            }
            return xmlData;
        }

        public void PopulateFromXML(XElement data)
        {
            pb.Invoke(new MethodInvoker(() =>
            {
                Reset();
                pb.Size = new Size(Convert.ToInt32(data.Attribute("Width").Value), 
                                   Convert.ToInt32(data.Attribute("Height").Value));
            }));
            // Read back after the synchronous Invoke, so the base size is the size just applied to
            // the box.
            pb_height = pb.Size.Height;
            pb_width = pb.Size.Width;

            String pic = data.Attribute("IMG_filename").Value;
            if (!String.IsNullOrEmpty(pic))
            {
                // Loads the picture from the stored path, which is resolved against the current
                // directory if relative, and resizes the box to the bitmap.
                SetPicture(pic);
            }
            lock (strokes)
            {
                // Every child element is read as a stroke, whatever its name.
                foreach (XElement stroke in data.Elements())
                {
                    strokes.Push(new stroke(stroke));
                }
            }
            Refresh();
        }

        public void SaveToFile(String filename)
        {
            // Overwrites any existing file with the XML form.
            StreamWriter output = new StreamWriter(filename);

            output.Write(this.ToXML());

            output.Close();
        }

        public void LoadFromFile(String filename)
        {
            XElement root = XElement.Load(filename);
            PopulateFromXML(root);
        }
    }
}
