/*
 * Shows a window that uploads JPEG and PNG images to a web service. An image can be a file dropped
 * on the form and then sent with the Upload button, or any file that appears under the watched
 * images folder. The account handle, key, folder, maturity rating and private flag are loaded from
 * user settings at startup and replaced when the Settings dialog is confirmed. Each upload makes
 * two requests over the shared HttpClient: a JSON post to the REST base address plus "webupload",
 * whose reply names an upload address and form fields, then a multipart post of those fields and
 * the file to that address. Watcher events arrive off the UI thread, so list and status updates go
 * through Invoke, and watcher uploads run on the thread pool.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Media;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO.Pipes;
using System.Text.Json;
using System.ComponentModel.Design;
using static System.Net.WebRequestMethods;

namespace WinFormsApp1
{
    public partial class Form1 : Form
    {
        private PictureBox pictureBox;
        private ListBox listBox1;
        private TableLayoutPanel tableLayoutPanel;
        private Button uploadButton;

        /// <summary>
        /// Sent as visibility 1 when true and 0 when false in every upload request.
        /// </summary>
        private bool privateUploadFlag = false;

        /// <summary>
        /// Base address that "webupload" is appended to for the first request of each upload; the
        /// constructor replaces it with the restUrl app setting when that key exists.
        /// </summary>
        private String the_rest_url = "https://api.uploader.example/ProdV1/";
        private String dev_the_rest_url = "https://dev.uploader.example/dev/";

        private String account_handle = "";
        private String auth_key = "";
        private String images_path = "";
        public TextBox statusTextBox { get; private set; }

        /// <summary>
        /// Full path of the last file dropped on the form, read by the Upload button; it stays
        /// empty until the first drop.
        /// </summary>
        private String theFileName = "";

        /// <summary>
        /// Used only until settings load; the Settings dialog offers 4, 12 and 17 for it.
        /// </summary>
        private int maturityRating = 17;
        /// <summary>
        /// Created only when images_path names an existing folder at startup, and kept in a field
        /// so it stays alive and keeps raising events.
        /// </summary>
        private FileSystemWatcher watcher;
        // Each path and size that the watcher has sent, so further Changed events for the same
        // image, such as a touch, upload nothing.
        private readonly System.Collections.Concurrent.ConcurrentDictionary<string, bool> uploadedFiles = new System.Collections.Concurrent.ConcurrentDictionary<string, bool>();

        /// <summary>
        /// One client shared by the Upload button and every watcher upload, including uploads
        /// running at the same time on pool threads.
        /// </summary>
        HttpClient client = new HttpClient();


        public Form1()
        {


            // If reading any setting throws, the fields not yet assigned keep their initial values
            // and startup continues.
            try
            {
                auth_key=Properties.Settings.Default.authKey;
                account_handle=Properties.Settings.Default.handle;
                images_path=Properties.Settings.Default.imagesPath;
                maturityRating = Properties.Settings.Default.maturityRating;
                privateUploadFlag = Properties.Settings.Default.privateUploadFlag;
                // AppSettings returns null for a missing key, so the ?? keeps the built-in
                // address.
                the_rest_url = System.Configuration.ConfigurationManager.AppSettings["restUrl"] ?? the_rest_url;
            }
            catch (Exception ex)
            {
                //nothing
            }

            // Set when any of the three required values is empty or the folder does not exist.
            Boolean mustFixIn = false;
            if (string.IsNullOrEmpty(images_path) || string.IsNullOrEmpty(auth_key) || string.IsNullOrEmpty(account_handle)) 
            { 
                mustFixIn= true;
            }
            // Directory.Exists is false for an empty or null path, so this also catches an unset
            // folder.
            if (!Directory.Exists(images_path)) 
            { 
                mustFixIn= true;
            }

            // The message only informs; the form still opens, and below the watcher is not created
            // when the folder is missing.
            if (mustFixIn)
            {
                MessageBox.Show("Welcome to the Jalvito Upload Assistant for Windows.\n This program does 2 things. It is used to monitor a path and upload new files as they are created.\nIt can also be used to drag a file and upload it (one file at a time for now).\nthe 'path' will be something like C:\\Users\\yourname\\stable-diffusion-webui\\outputs\\txt2img-images \n\nClick Settings to get started. (you may need to restart the program afterwards)");
            }


            
            InitializeComponent();
            // Must run before the next four calls, because each of them adds its control to a cell
            // of tableLayoutPanel.
            InitializeTableComponent();
            InitializePictureBox();
            InitializeListBox();
            InitializeButtons();
            InitializeStatusBar();

            // Enable drag and drop on the form
            this.AllowDrop = true;

            // Subscribe to drag and drop events
            this.DragEnter += MainForm_DragEnter;
            this.DragDrop += MainForm_DragDrop;

            //get images 
            if (!string.IsNullOrEmpty(images_path))
            {
                if (Directory.Exists(images_path))
                {
                    watcher = new FileSystemWatcher(images_path);

                    // Watch all files
                    watcher.Filter = "*.*";
                    watcher.IncludeSubdirectories = true; // Include subdirectories

                    // Subscribe to file change and rename events
                    watcher.Changed += OnFileChanged;
                    // Renamed passes RenamedEventArgs, which derives from FileSystemEventArgs, so
                    // the same handler gets the new full path; Created is not subscribed, so a new
                    // file reaches the handler only through Changed or Renamed.
                    watcher.Renamed += OnFileChanged;
                    // Events begin only after this, and they are raised on thread-pool threads,
                    // not the UI thread.
                    watcher.EnableRaisingEvents = true;
                }
            }
            
            
        }

        private void InitializeTableComponent()
        {
            // Builds a two-by-two grid: columns of 30% and 70%, rows of 80% and 20%. The list goes
            // top left, the picture top right, the buttons bottom left and the status box bottom
            // right.
            tableLayoutPanel = new TableLayoutPanel();
            tableLayoutPanel.Dock= DockStyle.Fill;

            // Create the table layout
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30));
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70));
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 80));
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 20));
            this.Controls.Add(tableLayoutPanel);
        }

        private void InitializeListBox() {

            listBox1 = new ListBox();
            listBox1.Name = "listBox1";
            listBox1.Dock = DockStyle.Fill;

            tableLayoutPanel.Controls.Add(listBox1, 0, 0);

        }
        private void InitializePictureBox()
        {
            pictureBox = new PictureBox();
            pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox.Dock = DockStyle.Fill;

            pictureBox.ImageLocation = "path/to/your/image.jpg";
            tableLayoutPanel.Controls.Add(pictureBox, 1, 0);
        }

        private void InitializeButtons()
        {
            //buttons
            Button upload_it = new Button();
            upload_it.Text = "Upload";
            upload_it.Name = "btnDynamic";
            upload_it.Size = new System.Drawing.Size(100, 30);
            upload_it.Location = new Point(50, 50);

            upload_it.Click += uploadButton_Click;




            Button btnSettings = new Button();
            btnSettings.Text = "Settings!";
            btnSettings.Name = "btnDynamic";
            btnSettings.Size = new System.Drawing.Size(100, 30);
            btnSettings.Location = new Point(50, 50);
            btnSettings.Click += settingsButton_Click;


            // The flow panel places its buttons left to right in the order they are added, so
            // Settings comes before Upload and the Location values set above have no effect.
            var buttonPanel = new FlowLayoutPanel
            {
                FlowDirection = FlowDirection.LeftToRight,
                Dock = DockStyle.Top
            };
            buttonPanel.Controls.Add(btnSettings);
            buttonPanel.Controls.Add(upload_it);
            tableLayoutPanel.Controls.Add(buttonPanel, 0, 1);
            



        }

        private void InitializeStatusBar()
        {
            statusTextBox = new TextBox();
            statusTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;
            statusTextBox.Dock = DockStyle.Fill;
            tableLayoutPanel.Controls.Add(statusTextBox, 1, 1);
        }

        private void AdjustPictureBoxSize()
        {
            if (pictureBox.Image != null)
            {
                var aspectRatio = (float)pictureBox.Image.Width / pictureBox.Image.Height;
                var newWidth = pictureBox.Width;
                var newHeight = (int)(newWidth / aspectRatio);
                pictureBox.Size = new Size(newWidth, newHeight);
            }
        }
 

        /// <summary>
        /// Watcher uploads call this from pool threads; Invoke runs the same method again on the UI
        /// thread, where InvokeRequired is false and the text is set.
        /// </summary>
        private void UpdateStatus(string text)
        {
            // Use Invoke to update UI controls from non-UI threads
            if (statusTextBox.InvokeRequired)
            {
                statusTextBox.Invoke((Action)(() => UpdateStatus(text)));
            }
            else
            {
                statusTextBox.Text = text;
            }
        }


 

        private async void settingsButton_Click(object sender, EventArgs e)
        {
            // The grid edits mysettings, a fresh copy of the form's fields, so Cancel or a failed
            // check leaves the fields and stored settings unchanged.
            properties myform = new properties();
            
            var mysettings = new MySettings();
            mysettings.handle = account_handle;
            mysettings.authkey = auth_key;
            mysettings.path = images_path;
            mysettings.privateUploadFlag = privateUploadFlag;
            mysettings.maturityRating = maturityRating;
            myform.setSetting(mysettings);
            // Modal, so control returns here only after OK or Cancel closes the dialog.
            myform.ShowDialog();

            if (myform.DialogResult == DialogResult.OK)
            {
                MySettings tmpsettings = myform.getSetting();
                bool isok = true;
                
                // Each failing check shows its own message, so an empty path produces both "bad
                // input" and "bad path".
                if (string.IsNullOrEmpty(tmpsettings.path) || string.IsNullOrEmpty(tmpsettings.authkey) || string.IsNullOrEmpty(tmpsettings.handle))
                {
                    isok=false;
                    MessageBox.Show("bad input");
                }
                if (!Directory.Exists(tmpsettings.path))
                {
                    isok = false;
                    MessageBox.Show("bad path "+tmpsettings.path);
                }
                if (isok) 
                {
                    mysettings = tmpsettings;

                    // Save the user preferences
                    Properties.Settings.Default.authKey = mysettings.authkey;
                    Properties.Settings.Default.handle = mysettings.handle;
                    Properties.Settings.Default.imagesPath = mysettings.path;
                    Properties.Settings.Default.maturityRating = mysettings.maturityRating;
                    Properties.Settings.Default.privateUploadFlag = mysettings.privateUploadFlag;
                    // Save persists these user-scoped values, so the constructor reads them on the
                    // next start.
                    Properties.Settings.Default.Save();

                    account_handle = mysettings.handle;
                    auth_key = mysettings.authkey;
                    // This changes only the field; the watcher made in the constructor keeps
                    // watching the folder it was created with.
                    images_path = mysettings.path;
                    maturityRating = mysettings.maturityRating;
                    privateUploadFlag = mysettings.privateUploadFlag;


                }
            }
            // Needed because a form shown with ShowDialog is hidden, not disposed, when it closes.
            myform.Dispose();




        }//end dec





        private async void uploadButton_Click(object sender, EventArgs e)
        {
            // IsImageFile also returns false for the empty name before any drop, so the button
            // does nothing until a JPEG or PNG has been dropped.
            if (!IsImageFile(theFileName)) { return; }


            try
            {
                String url=the_rest_url+"webupload";


                var visibility=(privateUploadFlag)?1:0;


                // fileName carries the full local path, such as C:\images\cat.png, not just the
                // name.
                var payload = new UploadImagePayload
                {
                    fileName = theFileName,
                    fileType = ImageMimeType(theFileName),
                    handle = account_handle,
                    authkey = auth_key,
                    maturityRating = maturityRating,
                    visibility = visibility
                };

                var content = new StringContent(System.Text.Json.JsonSerializer.Serialize(payload), Encoding.UTF8, "application/json");
                // A non-success status skips everything below with no message; only a thrown
                // exception reaches the catch.
                var response = await client.PostAsync(url, content);
                if (response != null) 
                {
                    if (response.IsSuccessStatusCode)
                    {
                        // The reply is expected to hold "url", the upload address, and "fields",
                        // an object whose name-value pairs are sent back as form parts.
                        var responseContent = await response.Content.ReadAsStringAsync();
                        var form = new MultipartFormDataContent();
                        // The file is read now, at click time; if it was deleted or locked since
                        // the drop, the exception ends in the catch message.
                        var fileContent = new ByteArrayContent(System.IO.File.ReadAllBytes(theFileName));
                        fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(payload.fileType);


                        var apiResult = JsonConvert.DeserializeObject<JObject>(responseContent);
                        // If "url" is absent, the indexer yields null and ToString throws, which
                        // also ends in the catch message.
                        var uploadUrl = apiResult["url"].ToString();
                        var fieldsObject = apiResult["fields"];

                        // A missing "fields" entry, or one that is an array or a plain value,
                        // stops here with a message and sends nothing.
                        if (fieldsObject != null && fieldsObject.Type == JTokenType.Object)
                        {
                            foreach (var field in fieldsObject.Children())
                            {
                                string key = ((JProperty)field).Name;
                                string value = ((JProperty)field).Value.ToString();
                                form.Add(new StringContent(value), key);
                            }
                        }
                        else
                        {
                            Console.WriteLine("Invalid or missing 'fields' object in the JSON response.");
                            MessageBox.Show("There was a problem uploading image. Code Whale-1");
                            return;
                        }
                        // The file part is added after all fields and is named image.png or image.jpeg
                        // after its type, whatever the source file is called.
                        form.Add(fileContent, "file", payload.fileType.Replace('/', '.'));

                        // Making a request to upload the file
                        var uploadResponse = await client.PostAsync(uploadUrl, form);
                        if (uploadResponse != null) 
                        {
                            if (uploadResponse.IsSuccessStatusCode)
                            {
                                var aResponseContent = await uploadResponse.Content.ReadAsStringAsync();
                                // After the await, a click handler resumes on the UI thread, so
                                // UpdateStatus sets the text directly.
                                UpdateStatus("Uploaded " + theFileName);
                            }
                            else
                            {
                                
                                var aResponseContent = await response.Content.ReadAsStringAsync();
                                MessageBox.Show("There was a problem uploading image. Code Whale-2");
                                UpdateStatus("Failed to upload " + theFileName);
                            }

                        }
                        

                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show("There was a problem uploading image. Code Whale-3");
            }


        }

        /// <summary>
        /// Without Copy, Effect stays None and the form refuses the drop, so DragDrop only fires
        /// for file lists.
        /// </summary>
        private void MainForm_DragEnter(object sender, DragEventArgs e)
        {
            // Check if the data being dragged is a file
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                e.Effect = DragDropEffects.Copy;
            }
        }

        private void MainForm_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Only the first of several dropped files is kept; the rest are ignored.
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (files.Length > 0)
                {
                    string filePath = files[0];

                    // New entries go on top, so the list reads newest first.
                    this.listBox1.Items.Insert(0, System.IO.Path.GetFileName(filePath));

                    // Dropping only selects the file; nothing is sent until Upload is clicked.
                    theFileName = filePath;

                }


                // Image.FromFile keeps the file open while the picture is shown, so the picture it
                // replaces is disposed.
                var shownImage = pictureBox.Image;
                pictureBox.Image = Image.FromFile(theFileName);
                shownImage?.Dispose();
                pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
                

            }
        }

        Image ResizeImage(Image image, int maxWidth, int maxHeight)
        {
            int newWidth, newHeight;

            if (image.Width > image.Height) // Landscape
            {
                newWidth = maxWidth;
                newHeight = (int)((float)maxWidth / image.Width * image.Height);
            }
            else // Portrait or square
            {
                newWidth = (int)((float)maxHeight / image.Height * image.Width);
                newHeight = maxHeight;
            }

            var resizedImage = new Bitmap(newWidth, newHeight);
            using (var graphics = Graphics.FromImage(resizedImage))
            {
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, newWidth, newHeight);
            }

            return resizedImage;
        }
 

        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            
            // With subdirectories included, folder changes also raise Changed, and they are
            // skipped here.
            if (Directory.Exists(e.FullPath))
            {
                // This event is for a directory, so just return
                return;
            }
            // The match is on the end of the whole path, so "a.tmp", "a.TMP" and a name such as
            // "footmp" with no extension are all skipped.
            if (e.FullPath.EndsWith("tmp", StringComparison.OrdinalIgnoreCase))
            {
                // This file is a temp file, so lets just bail
                return;
            }

            // This handler runs on a watcher thread, so the list is updated through Invoke. An
            // entry is added for every event that passes the checks above, even when UploadFile
            // then skips the file.
            this.listBox1.Invoke(new MethodInvoker(delegate { this.listBox1.Items.Insert(0, System.IO.Path.GetFileName(e.FullPath)); }));

            // UploadFile returns at once, and the transfer runs on the thread pool.
            UploadFile(e.FullPath);
        }
 

        private void UploadFile(string fullPath)
        {
            // Runs on the watcher thread before Task.Run. A file still being written may fail to
            // decode and be skipped here; a later Changed event for it tries again.
            if (!IsImageFile(fullPath)) { return; }

            Task.Run(async () =>
            {

                // The key joins the path and the byte length, as in "C:\out\a.png|48213". A second
                // event at 48213 bytes fails TryAdd and returns, while a new length makes a new
                // key. The key is added before any request, so a key whose upload failed is not
                // tried again.
                try
                {
                    // Keyed by size too, as a half-written JPEG decodes and its finished file must
                    // still go.
                    if (!uploadedFiles.TryAdd(fullPath + "|" + new FileInfo(fullPath).Length, true)) { return; }
                    String url = the_rest_url + "webupload";


                    // Settings fields are read when the task runs, so a Settings change made in
                    // the meantime applies to this upload.
                    var visibility = (privateUploadFlag) ? 1 : 0;


                    var payload = new UploadImagePayload
                    {
                        fileName = fullPath,
                        fileType = ImageMimeType(fullPath),
                        handle = account_handle,
                        authkey = auth_key,
                        maturityRating = maturityRating,
                        visibility = visibility
                    };

                    var content = new StringContent(System.Text.Json.JsonSerializer.Serialize(payload), Encoding.UTF8, "application/json");
                    var response = await client.PostAsync(url, content);
                    if (response != null)
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            var responseContent = await response.Content.ReadAsStringAsync();
                            var form = new MultipartFormDataContent();
                            var fileContent = new ByteArrayContent(System.IO.File.ReadAllBytes(fullPath));
                            fileContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(payload.fileType);


                            var apiResult = JsonConvert.DeserializeObject<JObject>(responseContent);

                            // Unlike the Upload button, this path reads a "status" number from the
                            // reply body. A 403, or any value other than 200, shows the reply's
                            // "message" in the status box and sends no file.
                            int statusCode = (int)apiResult["status"];

                            if (statusCode== 403)
                            {
                                UpdateStatus(apiResult["message"].ToString());
                                return;
                            }
                            if (statusCode == 200)
                            {
                                var uploadUrl = apiResult["url"].ToString();
                                var fieldsObject = apiResult["fields"];

                                if (fieldsObject != null && fieldsObject.Type == JTokenType.Object)
                                {
                                    foreach (var field in fieldsObject.Children())
                                    {
                                        string key = ((JProperty)field).Name;
                                        string value = ((JProperty)field).Value.ToString();
                                        form.Add(new StringContent(value), key);
                                    }
                                }
                                else
                                {
                                    Console.WriteLine("Invalid or missing 'fields' object in the JSON response.");
                                    MessageBox.Show("There was a problem uploading image. Code Whaleshark-1");
                                    return;
                                }
                                // As with the Upload button, the file part comes last and is named
                                // image.png or image.jpeg after its type.
                                form.Add(fileContent, "file", payload.fileType.Replace('/', '.'));

                                // Making a request to upload the file
                                var uploadResponse = await client.PostAsync(uploadUrl, form);
                                if (uploadResponse != null)
                                {
                                    if (uploadResponse.IsSuccessStatusCode)
                                    {
                                        var aResponseContent = await uploadResponse.Content.ReadAsStringAsync();
                                        UpdateStatus("Uploaded " + fullPath);
                                    }
                                    else
                                    {
                                        MessageBox.Show("There was a problem uploading image. Code Whaleshark-2");
                                        var aResponseContent = await response.Content.ReadAsStringAsync();
                                        UpdateStatus("Failed to upload " + fullPath);
                                    }

                                }
                                // Returning here means the message line below runs only for a
                                // status other than 200 or 403.
                                return;
                            }
                            UpdateStatus(apiResult["message"].ToString());




                        }
                    }

                }
                catch (Exception ex)
                {
                    MessageBox.Show("There was a problem uploading image. Code Whaleshark-3");
                }


            });
        }

        static void SearchForFiles(string directoryPath, string searchPattern, bool recursive)
        {
            SearchOption searchMethod = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

            try
            {
                string[] files = Directory.GetFiles(directoryPath, searchPattern, searchMethod);
                foreach (string file in files)
                {
                }
            }
            catch (Exception ex)
            {
                // do nothing
            }
        }



        /// <summary>
        /// Decodes the whole file to learn its real format, so a PNG renamed to .jpg is still
        /// accepted, and a missing, locked or unreadable file gives false instead of an exception.
        /// </summary>
        static bool IsImageFile(string filePath)
        {
            try
            {
                using (var img = Image.FromFile(filePath))
                {
                    // Only JPEG and PNG pass; GIF, BMP and other formats that GDI+ can open return
                    // false.
                    return img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg) ||
                           img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Png);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// image/jpeg or image/png, from the decoded format of a file that IsImageFile accepts.
        /// </summary>
        static string ImageMimeType(string filePath)
        {
            using (var img = Image.FromFile(filePath))
            {
                return img.RawFormat.Equals(System.Drawing.Imaging.ImageFormat.Jpeg) ? "image/jpeg" : "image/png";
            }
        }



    }//end of partial.

}
