/*
 * Checks Map_area against a bare picture box with no window. The tests cover how a drawn stroke is
 * recorded and simplified, how zoom and pan move and resize the box, and how a saved board loads
 * back and undoes its strokes newest first.
 */
using System.Drawing;
using System.IO;
using Xunit;

namespace cooperative_whiteboard.Tests
{
    public class MapAreaTests
    {
        [Fact]
        public void Drawn_stroke_keeps_colour_and_mode_and_loses_the_points_of_its_straight_runs()
        {
            var map = Helpers.NewMap(out var pb);
            // These points form two straight runs: a diagonal from (10,10) to (40,40) and a
            // horizontal line from (40,40) to (120,40).
            foreach (Point p in new[] { new Point(10, 10), new Point(20, 20), new Point(30, 30), new Point(40, 40), new Point(80, 40), new Point(120, 40) })
            {
                map.AddPointToCurrentStroke(2, false, false, p.X, p.Y);
            }
            map.EndStroke();

            var s = map.LastStroke();
            Assert.Equal(2, s.color);
            Assert.False(s.drawlines);
            Assert.False(s.endmark);
            // Only the ends and the corner where the runs meet survive.
            Assert.Equal(new[] { new Point(10, 10), new Point(40, 40), new Point(120, 40) }, s.points);
            Assert.Contains(s.ToString(), map.ToString());
        }

        [Fact]
        public void Zoom_scales_the_board_and_the_points_drawn_on_it_and_pan_moves_it_until_home()
        {
            string image = Path.Combine(Helpers.TempDir(), "back.png");
            Helpers.SaveImage(image, 100, 50);
            var map = Helpers.NewMap(out var pb);
            map.SetPicture(image);
            // 150 percent of the 100x50 image gives a 150x75 box.
            map.Zoom(150);
            Assert.Equal(new Size(150, 75), pb.Size);

            map.AddPointToCurrentStroke(0, true, true, 30, 60);
            map.EndStroke();
            // (30,60) on the zoomed box divided by 1.5 is (20,40), so points are stored in image
            // coordinates.
            Assert.Equal(new Point(20, 40), map.LastStroke().points[0]);

            map.Pan(new Point(20, -10));
            // The box moves opposite to the pan offset.
            Assert.Equal(new Point(-20, 10), pb.Location);
            // Pan with no argument returns the box to the origin.
            map.Pan();
            Assert.Equal(new Point(0, 0), pb.Location);
        }

        [Fact]
        public void Saved_board_loads_back_with_its_image_and_undoes_its_last_drawn_stroke_first()
        {
            string dir = Helpers.TempDir();
            string image = Path.Combine(dir, "back.png");
            Helpers.SaveImage(image, 64, 48);
            var map = Helpers.NewMap(out var pb);
            map.SetPicture(image);
            map.PushStroke(Helpers.Stroke(1, 1, 1, 2, 2));
            map.PushStroke(Helpers.Stroke(2, 3, 3, 4, 4));
            map.SaveToFile(Path.Combine(dir, "board.cwb"));

            var loaded = Helpers.NewMap(out var loaded_pb);
            loaded.LoadFromFile(Path.Combine(dir, "board.cwb"));
            Assert.Equal(image, loaded.Picture());
            Assert.Equal(map.ToString(), loaded.ToString());

            // Stroke colour 2 was pushed last, so it is the one removed.
            loaded.PopStroke();
            Assert.Contains("<S:1,", loaded.ToString());
            Assert.DoesNotContain("<S:2,", loaded.ToString());
        }
    }
}
