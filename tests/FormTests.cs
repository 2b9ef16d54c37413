/*
 * Each xunit fact hands a static job to Run, which executes it inside one shared AppDomain and
 * reads any exception back as text. Jobs build the form through Show and drive its controls by
 * name through Select, Press and Scan. Scan clears the images folder, presses Start (and
 * optionally Stop), then pumps messages until the Stop button is disabled again. The domain, the
 * environment, the images folder and the ini file are shared by all jobs, so jobs reset the folder
 * or ini they inspect before checking it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Demo.Tests
{
    /// <summary>
    /// Drives the form as Program.cs starts it, on the stand-ins in stubs/ and the sample sheets
    /// that SCAN_FEEDER names. Each job runs in an AppDomain whose ApplicationBase ends with '/', as
    /// the program's own domain does; the test host's BaseDirectory lacks it.
    /// </summary>
    public class FormTests
    {
        /// <summary>
        /// Created once and reused by every job, so static state inside it carries over between
        /// tests; trimming before appending leaves exactly one '/', e.g. "/app/" and "/app" both
        /// become "/app/".
        /// </summary>
        static readonly AppDomain domain = AppDomain.CreateDomain("Demo", null,
            new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/" });

        /// <summary>
        /// Each name here pairs with the entry at the same position in sheets, since ScanSheets
        /// compares the two files index by index.
        /// </summary>
        static readonly string[] images = { "Image_F1.bmp", "Image_R1.bmp", "Image_F2.bmp", "Image_R2.bmp", "Image_F3.jpg" };
        static readonly string[] sheets = { "sheet1_F.bmp", "sheet1_R.bmp", "sheet2_F.bmp", "sheet2_R.bmp", "sheet3_F.jpg" };

        /// <summary>
        /// Evaluated in whichever domain calls it, so inside a job it uses the job domain's base,
        /// which ends with '/' and needs no separator, e.g. "/app/" gives "/app/images".
        /// </summary>
        static string Folder
        {
            get { return AppDomain.CurrentDomain.BaseDirectory + "images"; }
        }

        static string Ini
        {
            get { return AppDomain.CurrentDomain.BaseDirectory + "IniFile/configure.ini"; }
        }

        /// <summary>Runs job in the form's domain; xunit's exceptions can't cross, so its failure comes back as text.</summary>
        static void Run(CrossAppDomainDelegate job)
        {
            // The job is passed through the domain's data slot because DoCallBack takes only a
            // parameterless delegate.
            domain.SetData("job", job);
            domain.DoCallBack(RunJob);
            // The slot is null when the job succeeded, and otherwise the exception text becomes
            // the assertion message.
            string failure = (string)domain.GetData("failure");
            Assert.True(failure == null, failure);
        }

        static void RunJob()
        {
            // Clears the previous job's result, since the domain is shared and a stale failure
            // would otherwise fail the next test.
            AppDomain.CurrentDomain.SetData("failure", null);
            try
            {
                ((CrossAppDomainDelegate)AppDomain.CurrentDomain.GetData("job"))();
            }
            catch (Exception e)
            {
                // The exception is stored as a string, which keeps its type, message and stack
                // trace.
                AppDomain.CurrentDomain.SetData("failure", e.ToString());
            }
        }

        static Form Show()
        {
            Form form = new Demo();
            form.Show();
            // Processes pending messages so the form's load-time work is finished before any
            // assertion runs.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Setting SelectedIndex raises the change event just as a user choice would, and
        /// SelectDecode relies on that event.
        /// </summary>
        static void Select(Form form, int index)
        {
            ((ComboBox)form.Controls["m_cbbDecode"]).SelectedIndex = index;
        }

        static void Press(Form form, string button)
        {
            ((Button)form.Controls[button]).PerformClick();
        }

        /// <summary>Starts a scan, or presses Stop too, and pumps until the finish callback has set the buttons back.</summary>
        static void Scan(Form form, bool stop)
        {
            // Removes files from earlier scans so the file-list comparison sees only this scan's
            // output.
            foreach (string image in Directory.GetFiles(Folder))
            {
                File.Delete(image);
            }
            Press(form, "buttonStartScan");
            if (stop)
            {
                Press(form, "buttonStopScan");
            }
            // Gives up after 3000 rounds of 10 ms, about 30 s; DoEvents lets UI-thread work such
            // as the finish callback run.
            for (int wait = 0; wait < 3000 && form.Controls["buttonStopScan"].Enabled; wait++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.False(form.Controls["buttonStopScan"].Enabled);
            Assert.True(form.Controls["buttonStartScan"].Enabled);
        }

        [Fact]
        public void LoadCreatesImageFolderAndFillsDecodeList()
        {
            Run(Load);
        }

        static void Load()
        {
            // Deleting first makes the Exists assertion prove the form created the folder.
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
            using (Form form = Show())
            {
                Assert.True(Directory.Exists(Folder));
                Assert.Equal(Folder + @"\", form.Controls["m_path"].Text);
                ComboBox decode = (ComboBox)form.Controls["m_cbbDecode"];
                // Cast turns Items into a sequence that can be compared with the array element by
                // element.
                Assert.Equal(new object[] { "None", "ID Code", "QR" }, decode.Items.Cast<object>());
                Assert.Equal(0, decode.SelectedIndex);
                Assert.False(form.Controls["buttonStopScan"].Enabled);
            }
        }

        [Fact]
        public void DecodeSelectionWritesDecodeTypeKeepingOtherLines()
        {
            Run(SelectDecode);
        }

        static void SelectDecode()
        {
            // Plain "\n" endings and extra keys let the exact-string checks show that only the
            // DecodeType value changes.
            File.WriteAllText(Ini, "[Scanner]\nDpi=200\n[Decode]\nDecodeType=0\nKeep=1\n");
            using (Form form = Show())
            {
                Select(form, 2);
                Assert.Equal("[Scanner]\nDpi=200\n[Decode]\nDecodeType=2\nKeep=1\n", File.ReadAllText(Ini));
                // A second choice checks that the value is rewritten each time, not only on the
                // first change.
                Select(form, 1);
                Assert.Equal("[Scanner]\nDpi=200\n[Decode]\nDecodeType=1\nKeep=1\n", File.ReadAllText(Ini));
            }
        }

        [Fact]
        public void ScanSavesEverySheetsImages()
        {
            Run(ScanSheets);
        }

        static void ScanSheets()
        {
            using (Form form = Show())
            {
                Select(form, 2);
                Scan(form, false);
                // Sorting both sides makes the comparison independent of the order GetFiles
                // returns.
                Assert.Equal(images.OrderBy(name => name), Directory.GetFiles(Folder).Select(Path.GetFileName).OrderBy(name => name));
                string feeder = Environment.GetEnvironmentVariable("SCAN_FEEDER");
                for (int i = 0; i < images.Length; i++)
                {
                    Assert.Equal(File.ReadAllBytes(Path.Combine(feeder, sheets[i])), File.ReadAllBytes(Path.Combine(Folder, images[i])));
                }
            }
        }

        [Fact]
        public void StopEndsTheFeedBeforeTheLastSheet()
        {
            Run(StopScan);
        }

        static void StopScan()
        {
            using (Form form = Show())
            {
                Scan(form, true);
                Assert.False(File.Exists(Path.Combine(Folder, "Image_F3.jpg")));
            }
        }

        [Fact]
        public void StartWithNoScannerLetsStartAndExitBeUsedAgain()
        {
            Run(StartWithNoScanner);
        }

        static void StartWithNoScanner()
        {
            string feeder = Environment.GetEnvironmentVariable("SCAN_FEEDER");
            // Clearing the process-wide variable makes the scanner fail to open during this job.
            Environment.SetEnvironmentVariable("SCAN_FEEDER", null);
            using (Form form = Show())
            using (System.Windows.Forms.Timer answer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                // Answers the "Open Scanner Error!" box.
                answer.Tick += delegate
                {
                    // ToList snapshots the collection, because closing a form changes OpenForms
                    // while it is being enumerated.
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(open => open != form).ToList())
                    {
                        open.Close();
                    }
                };
                // A Forms timer ticks only while messages are pumped, including by a modal loop
                // started inside the press.
                answer.Start();
                Press(form, "buttonStartScan");
                // Restored before the assertions, so a failing assert still leaves later jobs with
                // the feeder set.
                Environment.SetEnvironmentVariable("SCAN_FEEDER", feeder);
                Assert.True(form.Controls["buttonStartScan"].Enabled);
                Assert.False(form.Controls["buttonStopScan"].Enabled);
                Press(form, "buttonExit");
                Assert.False(form.Visible);
            }
        }

        [Fact]
        public void DecodeShowsTheWholeCodeOfTheSelectedKind()
        {
            Run(Decode);
        }

        static void Decode()
        {
            using (Form form = Show())
            {
                Select(form, 2);
                Scan(form, false);
                // Selection 2 yields the full text, selection 1 yields "Decode Error!", and
                // selection 0 leaves a single space.
                Assert.Equal("INVOICE-4711", form.Controls["m_result"].Text);
                Select(form, 1);
                Scan(form, false);
                Assert.Equal("Decode Error!", form.Controls["m_result"].Text);
                Select(form, 0);
                Scan(form, false);
                Assert.Equal(" ", form.Controls["m_result"].Text);
            }
        }
    }
}
