/*
 * Provides the shared setup for the tests. The fixture starts the upload service as a separate
 * dotnet process, waits until its port accepts connections, and later reads back what it stored.
 * Helpers saves the settings Form1 reads, opens and closes forms, makes small PNGs, and finds
 * controls by type and text. Drop fakes a drag-and-drop through reflection. WaitFor polls while
 * running the message loop, since tests run on the form's thread. Tests run one at a time because
 * they share Settings.Default, one server port and Application.OpenForms.
 */
using System.Diagnostics;
using System.Drawing;
using System.Net.Sockets;
using System.Reflection;
using Newtonsoft.Json.Linq;
using WinFormsApp1;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the upload stand-in from stubs/ on 127.0.0.1:5099, as tests/App.config names it.</summary>
    public sealed class UploadServerFixture : IDisposable
    {
        /// <summary>
        /// The same pair is passed to the server and saved by OpenForm1, so both sides agree unless
        /// a test overrides the key.
        /// </summary>
        public const string Handle = "tester", AuthKey = "secret";
        public readonly string Storage = Helpers.NewFolder();
        private readonly Process server;

        public UploadServerFixture()
        {
            // Resolved four levels up from the test output directory, so the server project must
            // already be built in Debug.
            var dll = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/UploadServer/bin/Debug/net10.0/UploadServer.dll");
            server = Process.Start(new ProcessStartInfo("dotnet",
                $"\"{dll}\" --urls http://127.0.0.1:5099 --handle {Handle} --authkey {AuthKey} --storage \"{Storage}\" --Logging:LogLevel:Default=Warning") { UseShellExecute = false });
            // Polls until a TCP connection to the port succeeds, for up to WaitFor's 20 second
            // default.
            Helpers.WaitFor(() => { try { new TcpClient("127.0.0.1", 5099).Close(); return true; } catch (SocketException) { return false; } });
        }

        /// <summary>The stored record and bytes of the upload whose request named fileName, or nulls.</summary>
        public (JObject record, byte[] bytes) Stored(string fileName)
        {
            // Each upload is stored as a file named by its key, with key.json beside it. Removing
            // the extension gives the bytes file. The first record whose fileName matches wins.
            foreach (var json in Directory.GetFiles(Storage, "*.json"))
            {
                var record = JObject.Parse(File.ReadAllText(json));
                if ((string)record["fileName"] == fileName) { return (record, File.ReadAllBytes(Path.ChangeExtension(json, null))); }
            }
            return (null, null);
        }

        /// <summary>
        /// Runs once, after every test in the collection.
        /// </summary>
        public void Dispose() => server.Kill();
    }

    [CollectionDefinition("upload server")]
    public class UploadServerCollection : ICollectionFixture<UploadServerFixture> { }

    public static class Helpers
    {
        /// <summary>
        /// Runs once before any helper is used, so text rendering is set before the first window is
        /// made, as WinForms requires.
        /// </summary>
        static Helpers() => ApplicationConfiguration.Initialize();

        /// <summary>
        /// A GUID name makes each folder unique.
        /// </summary>
        public static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>Stores the settings that Form1 reads at its start, then opens it as Program does.</summary>
        public static Form1 OpenForm1(string imagesPath, string authKey = UploadServerFixture.AuthKey, bool privateUpload = false, int maturityRating = 17)
        {
            // Saving writes the values to the user settings file, which Form1 reads when it is
            // constructed.
            var settings = WinFormsApp1.Properties.Settings.Default;
            settings.handle = UploadServerFixture.Handle;
            settings.authKey = authKey;
            settings.imagesPath = imagesPath;
            settings.privateUploadFlag = privateUpload;
            settings.maturityRating = maturityRating;
            settings.Save();
            var form = new Form1();
            form.Show();
            return form;
        }

        /// <summary>Stops the form's folder watcher and lets uploads under way end before the form goes, so no late event reaches it.</summary>
        public static void Close(Form1 form)
        {
            ((FileSystemWatcher)typeof(Form1).GetField("watcher", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Dispose();
            // Handling messages for a second, instead of sleeping, lets work posted back to the UI
            // thread run before disposal.
            WaitFor(() => false, 1000);
            form.Dispose();
        }

        public static string MakePng(string path, Color color)
        {
            // 30 by 20 with one coloured pixel, so files of different colours differ in their
            // bytes.
            using (var bitmap = new Bitmap(30, 20))
            {
                bitmap.SetPixel(0, 0, color);
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
            return path;
        }

        /// <summary>
        /// Depth-first in Controls order. A null text matches any control, and the result is null
        /// if nothing matches.
        /// </summary>
        public static T Find<T>(Control parent, string text = null) where T : Control
        {
            foreach (Control control in parent.Controls)
            {
                if (control is T found && (text == null || control.Text == text)) { return found; }
                var inner = Find<T>(control, text);
                if (inner != null) { return inner; }
            }
            return null;
        }

        /// <summary>
        /// OnDragDrop is protected, so reflection calls it to raise the form's DragDrop event with
        /// a one-path FileDrop payload. DragEnter is never raised.
        /// </summary>
        public static void Drop(Form1 form, string path) =>
            typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] {
                new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { path }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });

        /// <summary>Runs the message loop until the condition holds; false after 20 seconds.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 20000)
        {
            var clock = Stopwatch.StartNew();
            // The condition is checked first, so a condition that already holds returns true at
            // once.
            while (!condition())
            {
                if (clock.ElapsedMilliseconds > milliseconds) { return false; }
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }
    }
}
