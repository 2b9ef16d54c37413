/*
 * Drives a native scanner library from a Windows form. Demo_Load creates the default images
 * folder, fills the decode list and passes the INI path to the library. The start button opens the
 * scanner with two callbacks and then starts scanning. The finish callback saves each page's
 * images and reads any decode result. Flag 2 closes the scanner and restores the buttons. Shared
 * state (bIsScanning, PageNum, barcode, DecodeResult) links the button handlers to the callbacks,
 * and the finish callback updates the form through Invoke.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;


namespace Demo
{
    public partial class Demo : Form
    {
        /// <summary>
        /// Cleared at the start of every finish callback and filled from the native decode buffer,
        /// so cbbSelected only ever shows the current page's result.
        /// </summary>
        private static string barcode = string.Empty;
        public delegate void SCAN_INFO_CALLBACK(int nPos, String pInfo);
        public delegate void SCAN_FINISH_CALLBACK(int nFlag);//纯定义

        /// <summary>
        /// A return of 0 is treated as failure by the start handler, as with StartScan and
        /// AbortScan.
        /// </summary>
        [DllImport("ScanDll.dll")]
        public static extern int OpenScanner(SCAN_INFO_CALLBACK ScanInfoCallBack, SCAN_FINISH_CALLBACK ScanFinishCallBack);

        [DllImport("ScanDll.dll")]
        public static extern int CloseScanner();

        [DllImport("ScanDll.dll")]
        public static extern int StartScan(int iPageNum);

        [DllImport("ScanDll.dll")]
        public static extern int SetIniFilePath(StringBuilder cFilePath);

        /// <summary>
        /// Each struct's PicBuffer points to memory owned by the library, so its bytes are copied
        /// into a managed array before being written to disk.
        /// </summary>
        [DllImport("ScanDll.dll")]
        public static extern int GetImages(out ImageDataAndInfo PicFront, out ImageDataAndInfo PicRear);

        [DllImport("ScanDll.dll")]
        public static extern int AbortScan();

        /// <summary>
        /// A return of 0 means no decode result; otherwise DecodeResult points to DecodeLength
        /// bytes.
        /// </summary>
        [DllImport("ScanDll.dll")]
        public static extern int GetDecode(ref IntPtr DecodeResult, ref int DecodeLength, ref int DecodeType);

        [DllImport("kernel32.dll")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        /// <summary>
        /// Incremented on every flag-1 callback and never reset, so page numbers keep rising across
        /// scans in one run: the third page gives Image_F3.
        /// </summary>
        int PageNum;
        /// <summary>
        /// Kept in fields so the delegates passed to native code stay reachable and are not garbage
        /// collected while the library may still call them.
        /// </summary>
        SCAN_INFO_CALLBACK info;
        SCAN_FINISH_CALLBACK finish;
        /// <summary>
        /// Set on start and cleared on flag 2 or a failed start; Exit and Leave refuse to close the
        /// scanner while it is true.
        /// </summary>
        bool bIsScanning = false;

        IntPtr DecodeResult = IntPtr.Zero;
        int DecodeLength;
        int DecodeType;
        /// <summary>
        /// Passed to the library at load and rewritten whenever the decode selection changes.
        /// </summary>
        String cConfigureIni = System.AppDomain.CurrentDomain.BaseDirectory + @"IniFile\configure.ini";


        public Demo()
        {
            InitializeComponent();
        }

        public void ScanInfoCallBack(int nPos, String pInfo)
        {
            // Empty messages leave the previous status text in place.
            if (pInfo != "")
            {
                toolStripStatusLabel1.Text = pInfo;
            }
        }

        public void setButton()
        {
            buttonStopScan.Enabled = false;
            buttonStartScan.Enabled = true;
        }

        public void DecodeToString()
        {
            // Reads a fixed 20 UTF-16 chars from the decode buffer, whatever DecodeLength says.
            Char[] Data = new Char[20];
            Marshal.Copy(DecodeResult, Data, 0, 20);
            String decode = new String(Data);
            m_result.Text = decode;
        }

        public void cbbSelected()
        {
            // Index 0 is "None", so with decoding off the result box is blanked instead of showing
            // a barcode.
            if(this.m_cbbDecode.SelectedIndex!=0)
                m_result.Text = barcode;
            else
                m_result.Text = "  ";
        }

        public void result()
        {
            if (this.m_cbbDecode.SelectedIndex != 0)
                m_result.Text = "Decode Error!";
        }

        public void ScanFinishCallBack(int flag)
        {
            barcode = string.Empty;
            // Flag 1 means a page is ready: its images are fetched and saved, and a side with
            // lPicSize 0 is skipped.
            if (1 == flag)
            {
                PageNum++;
                ImageDataAndInfo imgFront = new ImageDataAndInfo();
                ImageDataAndInfo imgRear = new ImageDataAndInfo();
                // Demo_Load leaves a trailing backslash on the path, so this yields a doubled
                // separator, which Windows path parsing accepts.
                string strPathF = m_path.Text + @"\";
                string strPathR = m_path.Text + @"\";
                string name = string.Empty;
                GetImages(out imgFront, out imgRear);
                //save image as File
                if (imgFront.lPicSize > 0)
                {
                    // Types 0, 1 and 2 map to bmp, jpg and tif extensions.
                    switch (imgFront.iPicType)
                    {
                        case 0:
                            name = string.Format("Image_F{0}.bmp", PageNum);
                            break;
                        case 1:
                            name = string.Format("Image_F{0}.jpg", PageNum);
                            break;
                        case 2:
                            name = string.Format("Image_F{0}.tif", PageNum);
                            break;

                    }

                    strPathF += name;
                    //** Save front image
                    try
                    {
                        // FileMode.Create overwrites an existing file, such as one left by an
                        // earlier run, because PageNum starts again at 0 on each launch.
                        FileStream mstreamF = new FileStream(strPathF, FileMode.Create);
                        byte[] byData = new byte[imgFront.lPicSize];
                        Marshal.Copy(imgFront.PicBuffer, byData, 0, imgFront.lPicSize);
                        mstreamF.Write(byData, 0, imgFront.lPicSize);

                        mstreamF.Close();

                        byData = null;
                        mstreamF = null;
                        GC.Collect();
                    }

                    catch (Exception x)
                    {
                        // An error is reported but does not stop the rear side from being
                        // processed.
                        MessageBox.Show(x.Message);
                    }


                }
                //if duplex is selected save rear side of the image
                if (imgRear.lPicSize > 0)
                {
                    switch (imgRear.iPicType)
                    {
                        case 0:
                            name = string.Format("Image_R{0}.bmp", PageNum);
                            break;
                        case 1:
                            name = string.Format("Image_R{0}.jpg", PageNum);
                            break;
                        case 2:
                            name = string.Format("Image_R{0}.tif", PageNum);
                            break;
                    }
                    strPathR += name;
                    //** Save rear image
                    try
                    {
                        FileStream mstreamR = new FileStream(strPathR, FileMode.Create);
                        byte[] byData = new byte[imgRear.lPicSize];
                        Marshal.Copy(imgRear.PicBuffer, byData, 0, imgRear.lPicSize);
                        mstreamR.Write(byData, 0, imgRear.lPicSize);

                        mstreamR.Close();

                        byData = null;
                        mstreamR = null;
                        GC.Collect();


                    }
                    catch (Exception x)
                    {
                        MessageBox.Show(x.Message);
                    }
                    
                    // Decoding is only attempted inside the rear branch, so it runs only when a
                    // rear image was produced.
                    if (GetDecode(ref DecodeResult, ref DecodeLength, ref DecodeType) == 0)

                        this.Invoke(new Action(result));
                    else
                    {
                        Byte[] DecodeData = new Byte[DecodeLength];
                        Marshal.Copy(DecodeResult, DecodeData, 0, DecodeLength);
                       
                        // The bytes are decoded with the system's default code page.
                        barcode =Encoding.Default.GetString(DecodeData);
                        // Invoke runs cbbSelected on the form's UI thread and waits for it to
                        // finish.
                        this.Invoke(new Action(cbbSelected));
                    }
                }
            }
            if (2 == flag)
            {
                // Flag 2 ends the session: it closes the scanner, clears the busy flag and
                // re-enables Start.
                CloseScanner();
                bIsScanning = false;
                this.Invoke(new Action(setButton));
            }
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                m_path.Text = folderBrowserDialog1.SelectedPath;
            }
        }

        private void buttonExit_Click(object sender, EventArgs e)
        {

            if (bIsScanning)
            {
                MessageBox.Show("Scanner is Working!");
                return;
            }
            // CloseScanner is called even when the scanner was never opened.
            CloseScanner();
            Application.Exit();
        }

        private void buttonStopScan_Click(object sender, EventArgs e)
        {
            // Start is re-enabled at once, but bIsScanning stays true until the library sends flag
            // 2.
            buttonStartScan.Enabled = true;
            int iResult = AbortScan();
            if (0 == iResult)
            {
                MessageBox.Show("AbortScan error!");
            }
        }

        private void buttonStartScan_Click(object sender, EventArgs e)
        {
            buttonStopScan.Enabled = true;
            buttonStartScan.Enabled = false;
            bIsScanning = true;
            try
            {
                toolStripStatusLabel1.Text = "  ";
                m_result.Text = " ";
                // Both delegates are created once and reused on every later scan.
                if (info == null)
                    info = new SCAN_INFO_CALLBACK(ScanInfoCallBack);
                if (finish == null)
                    finish = new SCAN_FINISH_CALLBACK(ScanFinishCallBack);

                int iResult = OpenScanner(info, finish);
                if (0 == iResult)
                {
                    MessageBox.Show("Open Scanner Error!");
                    bIsScanning = false;
                    setButton();
                    return;
                }
                iResult = StartScan(0);
                if (0 == iResult)
                {
                    MessageBox.Show("Start Scanner Error!");
                    bIsScanning = false;
                    setButton();
                    return;
                }
            }
            catch (Exception x)
            {
                MessageBox.Show(x.Message);
                bIsScanning = false;
                setButton();
            }
        }

        private void Demo_Load(object sender, EventArgs e)
        {

            m_path.Text = System.AppDomain.CurrentDomain.BaseDirectory + @"images\";

            // The folder is created so the default save path exists before any scan. Browse
            // replaces it with a path that has no trailing backslash.
            if (!Directory.Exists(m_path.Text))
            {
                Directory.CreateDirectory(m_path.Text);
            }

            buttonStopScan.Enabled = false;
            buttonStartScan.Enabled = true;
            m_result.Text = " ";

            // The item order fixes the indices that cbbSelected, result and the change handler
            // depend on. Setting SelectedIndex to 0 fires SelectedIndexChanged, which writes
            // DecodeType 0 before the library is given the INI path.
            m_cbbDecode.Items.Add("None");
            m_cbbDecode.Items.Add("ID Code");
            m_cbbDecode.Items.Add("QR");
            m_cbbDecode.SelectedIndex = 0;

            StringBuilder cInipath = new StringBuilder();
            cInipath.Append(cConfigureIni);
            SetIniFilePath(cInipath);
            
        }

        private void Demo_Leave(object sender, EventArgs e)
        {
            // Applies the same busy check as Exit before closing the scanner.
            if (bIsScanning)
            {
                MessageBox.Show("Scanner is Working!");
                return;
            }
            CloseScanner();
        }

        /// <summary>
        /// The values 0, 1 and 2 written here follow the item order added in Demo_Load: None, ID
        /// Code and QR.
        /// </summary>
        private void m_cbbDecode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_cbbDecode.SelectedIndex == 0)
            {
                WritePrivateProfileString("Decode", "DecodeType", "0", cConfigureIni);
            }
            else if (m_cbbDecode.SelectedIndex == 1)
            {
                WritePrivateProfileString("Decode", "DecodeType", "1", cConfigureIni);
            }
            else
            {
                WritePrivateProfileString("Decode", "DecodeType", "2", cConfigureIni);
            }
        }

    }

    /// <summary>
    /// The fields are laid out in declaration order for GetImages to fill: a native image pointer,
    /// its size in bytes, and a type code of 0 to 2.
    /// </summary>
    public struct ImageDataAndInfo
    {
        public IntPtr PicBuffer;
        public int lPicSize;
        public int iPicType;
    };
}
