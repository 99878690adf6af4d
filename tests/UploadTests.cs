/*
 * Runs Form1 against the live upload service. Each test checks the status box first, then the
 * service's storage through Stored. The tests cover the Upload button after a drop, the folder
 * watcher, and a rejected key. The watcher tests close the form with Helpers.Close instead of
 * using, so the watcher is stopped before disposal.
 */
using static Tests.Helpers;

namespace Tests
{
    [Collection("upload server")]
    public class UploadTests
    {
        private readonly UploadServerFixture server;
        private readonly string folder = NewFolder();

        /// <summary>
        /// xUnit passes in the collection's shared fixture.
        /// </summary>
        public UploadTests(UploadServerFixture server) => this.server = server;

        [Fact]
        public void Upload_button_sends_the_dropped_file_with_the_stored_visibility_and_rating()
        {
            // privateUpload true must arrive as visibility 1, and the rating 12 must arrive
            // unchanged.
            using (var form = OpenForm1(folder, privateUpload: true, maturityRating: 12))
            {
                var png = MakePng(Path.Combine(NewFolder(), "button.png"), System.Drawing.Color.Blue);
                Drop(form, png);
                Find<Button>(form, "Upload").PerformClick();
                // The status names the full path, which is also the fileName that Stored matches.
                Assert.True(WaitFor(() => form.statusTextBox.Text == "Uploaded " + png), "status: " + form.statusTextBox.Text);
                var (record, bytes) = server.Stored(png);
                Assert.Equal(File.ReadAllBytes(png), bytes);
                Assert.Equal((1, 12, UploadServerFixture.Handle), ((int)record["visibility"], (int)record["maturityRating"], (string)record["handle"]));
            }
        }

        [Fact]
        public void Watcher_uploads_an_image_copied_into_a_subfolder_and_lists_but_skips_other_files()
        {
            var form = OpenForm1(folder);
            try
            {
                var list = Find<ListBox>(form);
                // The .tmp file must stay out of the list. notes.txt is listed but never uploaded.
                File.WriteAllText(Path.Combine(folder, "partial.tmp"), "x");
                File.WriteAllText(Path.Combine(folder, "notes.txt"), "not an image");
                // Waiting for notes.txt gives the events for both files time to be handled before
                // partial.tmp is checked.
                Assert.True(WaitFor(() => list.Items.Contains("notes.txt")), string.Join(",", list.Items.Cast<string>()));
                Assert.DoesNotContain("partial.tmp", list.Items.Cast<string>());

                // A subfolder is used, so the watcher must also see files below its root.
                var png = Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "sub")).FullName, "watched.png");
                File.Copy(MakePng(Path.Combine(NewFolder(), "watched.png"), System.Drawing.Color.Green), png);
                Assert.True(WaitFor(() => form.statusTextBox.Text == "Uploaded " + png), "status: " + form.statusTextBox.Text);
                Assert.Contains("watched.png", list.Items.Cast<string>());
                Assert.Equal(File.ReadAllBytes(png), server.Stored(png).bytes);
                Assert.Null(server.Stored(Path.Combine(folder, "notes.txt")).record);

                // Touching the sent image again raises more Changed events but sends nothing more.
                var listed = list.Items.Count;
                // Moving the time a minute ahead makes sure the change is seen as a write.
                File.SetLastWriteTime(png, DateTime.Now.AddMinutes(1));
                Assert.True(WaitFor(() => list.Items.Count > listed), "no event for the touched image");
                // Waits another second so any late upload would reach storage before the count is
                // checked.
                WaitFor(() => false, 1000);
                Assert.Single(Directory.GetFiles(server.Storage, "*.json"), json => File.ReadAllText(json).Contains("watched.png"));
            }
            finally { Close(form); }
        }

        [Fact]
        public void Watcher_with_a_wrong_auth_key_shows_the_service_message()
        {
            var form = OpenForm1(folder, authKey: "wrong");
            try
            {
                // Written straight into the watched folder. The service refuses the request with
                // this message, and the form shows it.
                MakePng(Path.Combine(folder, "refused.png"), System.Drawing.Color.Black);
                Assert.True(WaitFor(() => form.statusTextBox.Text == "Unknown handle or auth key"), form.statusTextBox.Text);
            }
            finally { Close(form); }
        }
    }
}
