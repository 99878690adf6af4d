/*
 * Drives Form1 in the test process through its own controls. Each test saves settings with
 * OpenForm1, opens the form, then clicks buttons or simulates a drop. It then checks the controls,
 * the status box or the settings read back from disk. EditSettings starts a 100 ms WinForms timer
 * before pressing Settings!, and the tick handler fills in the grid and closes any other window
 * that opens. The handler can only run while the click has not yet returned, so the settings
 * dialog must be modal.
 */
using WinFormsApp1;
using static Tests.Helpers;

namespace Tests
{
    /// <summary>
    /// Joins the collection whose fixture keeps the upload service running. Tests in it share that
    /// server and the saved user settings.
    /// </summary>
    [Collection("upload server")]
    public class FormTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own empty images
        /// folder.
        /// </summary>
        private readonly string folder = NewFolder();

        [Fact]
        public void Start_opens_Form1_with_its_list_picture_buttons_and_status_box()
        {
            using (var form = OpenForm1(folder))
            {
                Assert.NotNull(Find<ListBox>(form));
                Assert.NotNull(Find<Button>(form, "Settings!"));
                Assert.NotNull(Find<Button>(form, "Upload"));
                Assert.NotNull(form.statusTextBox);
                var picture = Find<PictureBox>(form);
                // The image appears later, so this polls while pumping messages. Width 64 tells it
                // apart from the 30-wide images that MakePng makes.
                Assert.True(WaitFor(() => picture.Image != null && picture.Image.Width == 64), "start image not shown");
            }
        }

        /// <summary>Presses Settings!, edits the grid and presses OK; closes and counts the message boxes that follow.</summary>
        private static int EditSettings(Form1 form, params (string name, object value)[] edits)
        {
            int boxes = 0;
            bool edited = false;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form open in Application.OpenForms.Cast<Form>().ToList())
                {
                    // The edited flag makes the grid edits and the OK click happen once, although
                    // the timer keeps firing while the dialog stays open.
                    if (open is properties dialog && !edited)
                    {
                        var grid = Find<PropertyGrid>(dialog);
                        var root = grid.SelectedGridItem;
                        while (root.Parent != null) { root = root.Parent; }
                        // Flattens one level so the search finds the properties whether the grid
                        // shows them under categories or as a flat list.
                        var items = root.GridItems.Cast<GridItem>().SelectMany(g => g.GridItems.Count > 0 ? g.GridItems.Cast<GridItem>() : new[] { g });
                        foreach (var (name, value) in edits)
                        {
                            // Single throws if no item or more than one item has the name. Setting
                            // the value through the descriptor skips typing into the grid.
                            items.Single(i => i.PropertyDescriptor?.Name == name).PropertyDescriptor.SetValue(grid.SelectedObject, value);
                        }
                        edited = true;
                        Find<Button>(dialog, "OK").PerformClick();
                    }
                    else if (!(open is Form1) && !(open is properties) && open.Visible)
                    {
                        boxes++;
                        open.Close();
                    }
                }
            };
            timer.Start();
            Find<Button>(form, "Settings!").PerformClick();
            timer.Stop();
            Assert.True(edited, "Settings dialog not reached");
            return boxes;
        }

        [Fact]
        public void Settings_OK_stores_the_grid_values()
        {
            var other = NewFolder();
            using (var form = OpenForm1(folder))
            {
                // Grid names differ from setting names: authkey is stored as authKey and path as
                // imagesPath. Valid input should raise no box.
                Assert.Equal(0, EditSettings(form, ("handle", "someone"), ("authkey", "key2"), ("path", other), ("maturityRating", 4), ("privateUploadFlag", true)));
            }
            var settings = WinFormsApp1.Properties.Settings.Default;
            // Reload reads back what was saved, so the assert checks stored values and not the
            // values still held in memory.
            settings.Reload();
            Assert.Equal(("someone", "key2", other, 4, true), (settings.handle, settings.authKey, settings.imagesPath, settings.maturityRating, settings.privateUploadFlag));
        }

        [Theory]
        [InlineData("handle", "")]
        [InlineData("path", "/no/such/folder")]
        public void Settings_OK_with_bad_input_shows_a_box_and_stores_nothing(string name, string value)
        {
            using (var form = OpenForm1(folder))
            {
                // The authkey is changed as well, so the assert proves the whole edit was dropped
                // and not just the bad field.
                Assert.Equal(1, EditSettings(form, (name, value), ("authkey", "changed")));
            }
            var settings = WinFormsApp1.Properties.Settings.Default;
            settings.Reload();
            // These are the values OpenForm1 saved before the dialog opened.
            Assert.Equal((UploadServerFixture.Handle, UploadServerFixture.AuthKey, folder), (settings.handle, settings.authKey, settings.imagesPath));
        }

        [Fact]
        public void Drop_lists_and_shows_the_file_and_Upload_with_nothing_dropped_does_nothing()
        {
            using (var form = OpenForm1(folder))
            {
                Find<Button>(form, "Upload").PerformClick();
                // A condition that is never true turns WaitFor into a half-second pause that still
                // handles messages.
                WaitFor(() => false, 500);
                Assert.Equal("", form.statusTextBox.Text);

                var png = MakePng(Path.Combine(NewFolder(), "dropped.png"), System.Drawing.Color.Red);
                Drop(form, png);
                Assert.Equal("dropped.png", Find<ListBox>(form).Items[0]);
                // 30 is MakePng's bitmap width, so the dropped file has replaced the start image.
                Assert.Equal(30, Find<PictureBox>(form).Image.Width);
            }
        }
    }
}
