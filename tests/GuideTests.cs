/*
 * Exercises the guide overlay, the settings window and the flyout panel on a fixed form. A
 * TransparentWindow is given four ObjectInfo steps, one per placement mode. It shows one
 * PromptWindow bubble at a time next to each target. Next walks the steps, Skip closes everything,
 * and a saved interval moves steps on without a click. SettingWindow writes the interval and
 * repeat values both to RSShellData and to the EcXmlClass file. The test class deletes that file
 * around each test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using UpdateGuidelinesLib;
using Xunit;

namespace Tests
{
    public class GuideTests : IDisposable
    {
        /// <summary>
        /// A manual start position and a fixed client size keep the targets' screen positions
        /// predictable for the expected bubble points.
        /// </summary>
        private readonly Form form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(40, 30), ClientSize = new Size(600, 400) };
        private readonly Button button = new Button { Bounds = new Rectangle(20, 20, 100, 30) };
        private readonly Panel panel = new Panel { Bounds = new Rectangle(150, 80, 300, 200) };
        /// <summary>
        /// This 200 by 120 image is each step's bubble. The expected positions subtract 100 and 60,
        /// which is half of its width and height.
        /// </summary>
        private readonly string bubble = Path.Combine(Path.GetTempPath(), "bubble.png");
        private TransparentWindow overlay;

        public GuideTests()
        {
            // With no settings file, each test starts from the default interval and repeat.
            File.Delete(EcXmlClass.FileName);
            using (var image = new Bitmap(200, 120))
            {
                using (var g = Graphics.FromImage(image)) g.Clear(Color.LightYellow);
                image.Save(bubble);
            }
            form.Controls.Add(button);
            form.Controls.Add(panel);
            form.Show();
            // Lets the form show and lay out before any step reads a target's screen position.
            TestUtil.Pump();
        }

        /// <summary>Closes the overlay (and so its bubble) and the form, even after a failed assertion.</summary>
        public void Dispose()
        {
            if (overlay != null && !overlay.IsDisposed) overlay.Close();
            File.Delete(EcXmlClass.FileName);
        }

        /// <summary>
        /// Gives one step per mode. The two panel steps differ only in their mode, which tests the
        /// fifth-of-height and half-height placements. The rect step is given in form coordinates.
        /// </summary>
        private List<ObjectInfo> Steps()
        {
            return new List<ObjectInfo>
            {
                new ObjectInfo { handle = button.Handle, mode = Modes.UsingHandle, imgPath = bubble, instructions = "按钮" },
                new ObjectInfo { handle = panel.Handle, mode = Modes.UsingHandleInParent, imgPath = bubble, instructions = "面板" },
                new ObjectInfo { handle = panel.Handle, mode = Modes.UsingHandleInParentMiddle, imgPath = bubble, instructions = "面板中间" },
                new ObjectInfo { handle = form.Handle, mode = Modes.UsingRect, imgPath = bubble, instructions = "区域", x = 10, y = 300, Width = 100, Height = 50 }
            };
        }

        /// <summary>
        /// Single fails the test unless exactly one prompt owned by the overlay is open and
        /// visible.
        /// </summary>
        private static PromptWindow Prompt(Form overlay)
        {
            return overlay.OwnedForms.OfType<PromptWindow>().Single(p => !p.IsDisposed && p.Visible);
        }

        [Fact]
        public void NextWalksTheStepsAndPlacesEachBubble()
        {
            var steps = Steps();
            overlay = new TransparentWindow(form.Handle, steps);
            overlay.Show();
            TestUtil.Pump(200);
            Point b = button.PointToScreen(Point.Empty), p = panel.PointToScreen(Point.Empty), r = form.PointToScreen(new Point(10, 300));
            // The bubble is placed against the mask's client area: the box less its 1-px border.
            var expected = new[]
            {
                new Point(b.X + 1, b.Y + 1 + 28 + 5),
                new Point(p.X + 1 + 298 / 2 - 100, p.Y + 1 + 198 / 5 - 60),
                new Point(p.X + 1 + 298 / 2 - 100, p.Y + 1 + 198 / 2 - 60),
                new Point(r.X + 1, r.Y + 1 + 48 + 5)
            };
            // Worked for the button: its 100×30 box has a 98×28 client area. So the bubble's
            // corner is 1 px in and 28 + 5 down from the box's screen corner. The rect step works
            // the same way with 48 from its 50-px height.
            for (int i = 0; i < 4; i++)
            {
                var prompt = Prompt(overlay);
                // The step label counts from "1/4" to "4/4".
                Assert.Equal((i + 1) + "/4", prompt.Controls["labStep"].Text);
                Assert.Equal(expected[i], prompt.Location);
                ((Button)prompt.Controls["btnNext"]).PerformClick();
                // Next disposes the current prompt before the following one is shown. After the
                // fourth step the overlay itself closes.
                TestUtil.Pump(100);
                Assert.True(prompt.IsDisposed);
            }
            Assert.True(overlay.IsDisposed);
        }

        [Fact]
        public void SkipClosesEverything()
        {
            var steps = Steps();
            overlay = new TransparentWindow(form.Handle, steps);
            overlay.Show();
            TestUtil.Pump(200);
            var prompt = Prompt(overlay);
            // Skip is the one button not named btnNext.
            prompt.Controls.OfType<Button>().Single(c => c.Name != "btnNext").PerformClick();
            TestUtil.Pump(100);
            Assert.True(prompt.IsDisposed);
            Assert.True(overlay.IsDisposed);
            // Skipping empties the very list passed to the overlay.
            Assert.Empty(steps);
        }

        [Fact]
        public void AStepMovesOnByItself()
        {
            // The interval is saved before the overlay is built. Two seconds of pumping then move
            // the prompt past step 1 without a click.
            EcXmlClass.WriteXml("interval", "1");
            overlay = new TransparentWindow(form.Handle, Steps());
            overlay.Show();
            TestUtil.Pump(2000);
            Assert.NotEqual("1/4", Prompt(overlay).Controls["labStep"].Text);
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            // Without a settings file, the interval is 5 and repeat is 0.
            Assert.Equal(new[] { 5, 0 }, new[] { RSShellData.g_Interval, RSShellData.g_Repeat });
            using (var settings = new SettingWindow())
            {
                settings.Show();
                Assert.Equal(5, settings.Controls.OfType<NumericUpDown>().Single().Value);
                settings.Controls.OfType<NumericUpDown>().Single().Value = 8;
                settings.Controls.OfType<CheckBox>().Single().Checked = true;
                settings.Controls.OfType<Button>().Single().PerformClick();
                Assert.Equal(DialogResult.OK, settings.DialogResult);
            }
            // The checked box is stored as a repeat of 1.
            Assert.Equal(new[] { 8, 1 }, new[] { RSShellData.g_Interval, RSShellData.g_Repeat });
            Assert.Contains("<interval>8</interval>", File.ReadAllText(EcXmlClass.FileName));
            // A new window reads the saved repeat back into its check box.
            using (var again = new SettingWindow())
                Assert.True(again.Controls.OfType<CheckBox>().Single().Checked);
        }

        [Fact]
        public void TheFlyoutButtonHidesThePanel()
        {
            var flyout = new GuideFlyoutPanel { LabelText = "新功能" };
            form.Controls.Add(flyout);
            TestUtil.Pump();
            // The flyout's first child holds its label and close button.
            var controls = flyout.Controls[0].Controls;
            Assert.Equal("新功能", controls.OfType<LabelControl>().Single().Text);
            controls.OfType<SimpleButton>().Single().PerformClick();
            Assert.False(flyout.Visible);
        }
    }
}
