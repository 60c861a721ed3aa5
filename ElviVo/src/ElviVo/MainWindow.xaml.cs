using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Threading;
using System.Threading.Tasks;

namespace ElviVo
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    
    public partial class MainWindow : Window
    {
        // プライベート変数
        Random rnd = null;
        /// <summary>
        /// Created again in MainWindow_Loaded. Each tick adds one random character to the queue.
        /// </summary>
        private DispatcherTimer m_Timer;

        /// <summary>
        /// Practice queue: new characters are inserted at index 0 and the target is always the last
        /// character, so the oldest one is answered first.
        /// </summary>
        StringBuilder sb = new StringBuilder();

        TypeSetting typeSetting = new TypeSetting();
        /// <summary>
        /// Set on every touch down and cleared once a touch up has been checked, so a release with
        /// no press before it is not checked.
        /// </summary>
        bool keyDownMode = true;
        KeyList keyList = new KeyList();
        KeyList.KeyListOrg keyListOrg = new KeyList.KeyListOrg();
        PosSizeClass posSize = new PosSizeClass();           //ボタンの現在位置と大きさ
        PosSizeClass posSizeDefault = new PosSizeClass();    //修正時の基準位置と大きさ
        /// <summary>
        /// True until the input box first gets focus; the key flags are reset once at that point.
        /// </summary>
        bool newload = true;
        UndoClass undo = new UndoClass();
        MatClass matClass = new MatClass();

        ModeClass modeClass = new ModeClass();
        /// <summary>
        /// Keeps the window size and opacity from the XAML at construction, with Both hands and Six
        /// fingers, for use as the default mode.
        /// </summary>
        ModeClass modeClassFirst = new ModeClass();

        /// <summary>
        /// The iL/iR flags only ever hold 0 or 1 and are used directly as indexes into the
        /// twelve-index matClass.inputMat.
        /// </summary>
        private int iL1 = 0;
        private int iL2 = 0;
        private int iL3 = 0;
        private int iL4 = 0;
        private int iL5 = 0;
        private int iL6 = 0;
        private int iR1 = 0;
        private int iR2 = 0;
        private int iR3 = 0;
        private int iR4 = 0;
        private int iR5 = 0;
        private int iR6 = 0;
        /// <summary>
        /// In one-hand mode, 0 while the first half of a chord is entered and 1 for the second
        /// half. In two-hand mode it stays 0.
        /// </summary>
        private int step = 0;

        /// <summary>
        /// Set to this instance in posSizeFirstSet.
        /// </summary>
        public static MainWindow mainWindow = null;
        bool resize = false;
        /// <summary>
        /// True while normal typing is active; false while the layout editing canvas cvsBtn is
        /// shown.
        /// </summary>
        bool inputMode = true;

        bool dealYesNo = false;
        /// <summary>
        /// True during key assignment or layout editing. Btn_TouchDown then ignores touches, and
        /// Btn_TouchUp toggles buttons instead of checking input.
        /// </summary>
        bool keyMode = false;
        /// <summary>
        /// Snapshot of the button layout taken when layout editing begins.
        /// </summary>
        PosSizeClass fstPosSize = new PosSizeClass();
        PosSizeFlyout flyout = new PosSizeFlyout();

        /// <summary>
        /// Must match a ModeOrg.name; it picks which entry of modeClass.Mode becomes ModeCurr.
        /// </summary>
        string stateMode = string.Empty;               //mode名

        /// <summary>
        /// Processes shown in cmbActive, in the same order, so cmbActive.SelectedIndex indexes this
        /// list.
        /// </summary>
        public List<pro> list = new List<pro>();

        //
        // ﾃﾞﾘｹﾞｰﾄ。Win32 SendInput へのインターフェースです。
        //
        [DllImport("user32.dll")]
        private static extern void SendInput(int nInputs, ref INPUT pInputs, int cbsize);
        /// <summary>
        /// The union puts all three input kinds at offset 0, so Marshal.SizeOf(INPUT) covers the
        /// largest member. SendInput rejects a cbsize that differs from the native INPUT size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]

        private struct INPUT
        {
            public int type;
            public INPUTUNION u;
        }

        [StructLayout(LayoutKind.Explicit)]
        private struct INPUTUNION
        {
            [FieldOffset(0)]
            public MOUSEINPUT mi;
            [FieldOffset(0)]
            public KEYBDINPUT ki;
            [FieldOffset(0)]
            public HARDWAREINPUT hi;
        }

        private struct MOUSEINPUT
        {
            public int dx;
            public int dy;
            public int mouseData;
            public int dwFlags;
            public int time;
            public IntPtr dwExtraInfo;
        }

        /// <summary>
        /// With KEYEVENTF_UNICODE, wScan carries the UTF-16 code unit and wVk stays 0.
        /// </summary>
        private struct KEYBDINPUT
        {
            public short wVk;
            public short wScan;
            public int dwFlags;
            public int time;
            public IntPtr dwExtraInfo;
        }

        private struct HARDWAREINPUT
        {
            public int uMsg;
            public short wParamL;
            public short wParamH;
        }

        private const int INPUT_MOUSE = 0;
        private const int INPUT_KEYBOARD = 1;
        private const int INPUT_HARDWARE = 2;
        private const int MOUSEEVENTF_MOVE = 0x1;
        private const int MOUSEEVENTF_ABSOLUTE = 0x8000;
        private const int MOUSEEVENTF_LEFTDOWN = 0x2;
        private const int MOUSEEVENTF_LEFTUP = 0x4;
        private const int MOUSEEVENTF_RIGHTDOWN = 0x8;
        private const int MOUSEEVENTF_RIGHTUP = 0x10;
        private const int MOUSEEVENTF_MIDDLEDOWN = 0x20;
        private const int MOUSEEVENTF_MIDDLEUP = 0x40;
        private const int MOUSEEVENTF_WHEEL = 0x800;
        private const int WHEEL_DELTA = 120;
        private const int KEYEVENTF_KEYDOWN = 0;
        private const int KEYEVENTF_KEYUP = 0x2;
        private const int KEYEVENTF_UNICODE = 0x4;
        private const int KEYEVENTF_EXTENDEDKEY = 0x1;
        private const int VK_SHIFT = 0x10;
        private const int VK_CONTROL = 0x11;

        //
        // ﾃﾞﾘｹﾞｰﾄ。Win32 MapVirtualKey へのインターフェースです。
        //
        [DllImport("user32.dll", EntryPoint = "MapVirtualKeyA")]
        private static extern int MapVirtualKey(int wCode, int wMapType);

        //
        // ﾃﾞﾘｹﾞｰﾄ。Win32 SetForegroundWindow へのインターフェースです。
        //
        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// The XAML size and opacity are recorded into modeClassFirst before anything is read from
        /// disk, so the defaults are the designed layout. GetFirst is not awaited; the constructor
        /// returns while loading continues.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            stateMode = "FullScreenLandscape";
            ModeClass.ModeOrg orgMode = modeClassFirst.Mode[0];
            orgMode.width = Width;
            orgMode.height = Height;
            orgMode.opacity = Opacity;
            orgMode.handMode = ModeClass.HandMode.Both;
            orgMode.fingerMode = ModeClass.FingerMode.Six;
            orgMode.CopyTo(modeClassFirst.ModeCurr);

            posSizeFirstSet();                              //位置と大きさ設定

            // posSizeFirstSet fills posSize before its first await, so this copy holds the XAML
            // button rectangles, taken before GetFirst loads saved ones.
            posSize.CopyTo(posSizeDefault);

             GetFirst();

        }

        //'ページがロードされたとき呼ばれます。
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            //' タイマ初期設定
            int randomSeed = Environment.TickCount;
            tempoView();
            // Also called from btnStartStop_TouchDown, so each start creates a new timer and a new
            // seed.
            rnd = new Random(randomSeed);
            this.m_Timer = new DispatcherTimer(DispatcherPriority.Normal, this.Dispatcher);
            // The slider is in seconds, e.g. 1.5 gives 1500 ms. The interval is read only here, so
            // slider changes take effect at the next start.
            m_Timer.Interval = TimeSpan.FromMilliseconds(sldTime.Value * 1000 );
            m_Timer.Tick += new EventHandler(this.DispatcherTimer_Tick);
            m_Timer.Start();
        }

        /// <summary>
        /// Blue only when the key belongs to the target chord and guide mode is on; otherwise grey
        /// (221, 221, 221).
        /// </summary>
        private void keyPaintSub(Button btn, bool bl)
        {
            if (bl && GuidMode)
                btn.Background = new SolidColorBrush(Colors.Blue);
            else
                btn.Background = new SolidColorBrush(Color.FromArgb(255, 221, 221, 221));
        }

        private void keyPaint(string st)
        {
            MatClass.matKey key = matClass.keySet(st);

            keyPaintSub(L1, key.L1);
            keyPaintSub(L2, key.L2);
            keyPaintSub(L3, key.L3);
            keyPaintSub(L4, key.L4);
            keyPaintSub(L5, key.L5);
            keyPaintSub(L6, key.L6);

            keyPaintSub(R1, key.R1);
            keyPaintSub(R2, key.R2);
            keyPaintSub(R3, key.R3);
            keyPaintSub(R4, key.R4);
            keyPaintSub(R5, key.R5);
            keyPaintSub(R6, key.R6);
        }

        /// <summary>
        /// First half of a chord in one-hand mode: the left half of the pattern (key.L1..L6) is
        /// painted on whichever hand is in use. Right-hand mode paints key.L* onto the R buttons.
        /// </summary>
        private void keyPaintOneHandOne(string st, ModeClass.HandMode handMode)
        {
            MatClass.matKey key = matClass.keySet(st);

            if (handMode == ModeClass.HandMode.Left )
            {
                keyPaintSub(L1, key.L1);
                keyPaintSub(L2, key.L2);
                keyPaintSub(L3, key.L3);
                keyPaintSub(L4, key.L4);
                keyPaintSub(L5, key.L5);
                keyPaintSub(L6, key.L6);
            }
            else
            {
                keyPaintSub(R1, key.L1);
                keyPaintSub(R2, key.L2);
                keyPaintSub(R3, key.L3);
                keyPaintSub(R4, key.L4);
                keyPaintSub(R5, key.L5);
                keyPaintSub(R6, key.L6);
            }
        }

        /// <summary>
        /// Second half of a chord in one-hand mode: the right half of the pattern (key.R1..R6) is
        /// painted on the single visible hand.
        /// </summary>
        private void keyPaintOneHandTwo(string st, ModeClass.HandMode handMode)
        {
            MatClass.matKey key = matClass.keySet(st);

            if (handMode == ModeClass.HandMode.Left)
            {
                keyPaintSub(L1, key.R1);
                keyPaintSub(L2, key.R2);
                keyPaintSub(L3, key.R3);
                keyPaintSub(L4, key.R4);
                keyPaintSub(L5, key.R5);
                keyPaintSub(L6, key.R6);
            }
            else
            {
                keyPaintSub(R1, key.R1);
                keyPaintSub(R2, key.R2);
                keyPaintSub(R3, key.R3);
                keyPaintSub(R4, key.R4);
                keyPaintSub(R5, key.R5);
                keyPaintSub(R6, key.R6);
            }
        }

        /// <summary>
        /// Adds one random character at the front of the queue. The target is the last character,
        /// so the hint only changes here when the queue was empty before.
        /// </summary>
        private void DispatcherTimer_Tick(Object sender, EventArgs e)
        {
            int p;
            // keyList must not be empty: Next(0) returns 0, and indexing an empty string throws.
            p = rnd.Next(keyListOrg.keyList.Count());

            sb.Insert(0, keyListOrg.keyList[p]);
            lblQue.Content = sb.ToString();
            lblLetter.Content = sb[sb.Length -1].ToString();
            if (modeClass.ModeCurr.handMode == ModeClass.HandMode.Both )
                keyPaint(sb[sb.Length - 1].ToString());
            else
            {
                // Painted only in step 0, so the second-half hint set in Btn_TouchUp stays on
                // screen during step 1.
                if (step == 0)
                {
                    keyPaintOneHandOne(sb[sb.Length - 1].ToString(), modeClass.ModeCurr.handMode);
                }
            }
        }

        public class ProcComparator : IComparer<Process>
        {
            public int Compare(Process p, Process q)
            {
                // Culture-sensitive string comparison of process names.
                return p.ProcessName.CompareTo(q.ProcessName);
            }
        }
        /// <summary>
        /// Load order: button positions, key lists, layout applied to the buttons, mode, then
        /// typing settings. The settings come last because they select a key list index.
        /// </summary>
        private async void GetFirst()
        {
            PosSizeClass posSizeBak = new PosSizeClass();
            posSize.CopyTo(posSizeBak);

            // If the file cannot be opened, posSize is rebuilt from the backup, keeping the
            // constructor's layout.
            if (!await posSize.PosSizeRead(true))
            {
                posSize = new PosSizeClass();
                posSizeBak.CopyTo(posSize);
            }

            await keyList.KeyListRead();

            // Needs at least one key list; KeyListRead adds the built-in one when its file is
            // missing.
            keyListOrg.keyList = keyList.keyListList[0].keyList;
            foreach (KeyList.KeyListOrg orgKey in keyList.keyListList)
            {
                cmbKeyList.Items.Add(orgKey.caption);
            }
            cmbKeyList.SelectedIndex = 0;
    
            foreach ( PosSizeClass.PosSizeBase orgPosSize in posSize.PosSize  )
            {
                Button btn = null;
                Thumb thumbPos = null;
                Thumb thumb = null;

                switch (orgPosSize.name)
                {
                    case "L1":
                        btn = L1;
                        thumbPos = ThumbPosL1;
                        thumb = ThumbL1;
                        break;
                    case "L2":
                        btn = L2;
                        thumbPos = ThumbPosL2;
                        thumb = ThumbL2;
                        break;
                    case "L3":
                        btn = L3;
                        thumbPos = ThumbPosL3;
                        thumb = ThumbL3;
                        break;
                    case "L4":
                        btn = L4;
                        thumbPos = ThumbPosL4;
                        thumb = ThumbL4;
                        break;
                    case "L5":
                        btn = L5;
                        thumbPos = ThumbPosL5;
                        thumb = ThumbL5;
                        break;
                    case "L6":
                        btn = L6;
                        thumbPos = ThumbPosL6;
                        thumb = ThumbL6;
                        break;
                    case "R1":
                        btn = R1;
                        thumbPos = ThumbPosR1;
                        thumb = ThumbR1;
                        break;
                    case "R2":
                        btn = R2;
                        thumbPos = ThumbPosR2;
                        thumb = ThumbR2;
                        break;
                    case "R3":
                        btn = R3;
                        thumbPos = ThumbPosR3;
                        thumb = ThumbR3;
                        break;
                    case "R4":
                        btn = R4;
                        thumbPos = ThumbPosR4;
                        thumb = ThumbR4;
                        break;
                    case "R5":
                        btn = R5;
                        thumbPos = ThumbPosR5;
                        thumb = ThumbR5;
                        break;
                    case "R6":
                        btn = R6;
                        thumbPos = ThumbPosR6;
                        thumb = ThumbR6;
                        break;
                    // Entries whose names are not L1..L6 or R1..R6 are skipped.
                    default:
                        continue;
                }

                Canvas.SetLeft(btn, orgPosSize.posSize.posX);         //ボタン位置と大きさ変更
                Canvas.SetTop(btn, orgPosSize.posSize.posY);
                btn.Width = orgPosSize.posSize.width;
                btn.Height = orgPosSize.posSize.height;

                // The move thumb is kept exactly over the button, so dragging it moves what the
                // user sees.
                Canvas.SetLeft(thumbPos, orgPosSize.posSize.posX);    //移動打ち出し変更
                Canvas.SetTop(thumbPos, orgPosSize.posSize.posY);
                thumbPos.Width = orgPosSize.posSize.width;
                thumbPos.Height = orgPosSize.posSize.height;


            }

            // If no entry is named stateMode, ModeCurr keeps the ModeOrg defaults, for example
            // 1200 by 461 at opacity 0.9.
            await modeClass.ModeRead();

            foreach (ModeClass.ModeOrg mode in modeClass.Mode)
            {
                if ( mode.name == stateMode)
                {
                    // ModeCurr now refers to the list entry itself, so later edits to ModeCurr are
                    // saved by ModeWrite.
                    modeClass.ModeCurr = mode;
                    break;
                }
            }
            modeSet();

            await typeSetting.TypeSettingRead();
            sldTime.Value = typeSetting.typeSettingOrg.speed;
            
            // keyListNo must be a valid index for cmbKeyList.
            cmbKeyList.SelectedIndex = typeSetting.typeSettingOrg.keyListNo;

            // The caption names the mode the button switches to: with guide off it reads ガイド, with
            // guide on it reads ノーマル.
            if ( !typeSetting.typeSettingOrg.guid)
            {
                btnGuid.Content = "ガイド";
                GuidMode = false;
            }
            else
            {
                btnGuid.Content = "ノーマル";
                GuidMode = true;
            }
            tempoView();
        }

        private void tempoView()
        {
            // Truncates to one decimal for display, e.g. 1.57 becomes "1.5".
            lblTempo.Content =(Math.Floor(sldTime.Value * 10) / 10).ToString() ;
        }

        //' ボタン TouchDown イベントハンドラです。
        //' 各キーの状態を1にセットします
        private void Btn_TouchDown(object sender, RoutedEventArgs e)
        {
            // Ignored during key assignment or layout editing; Btn_TouchUp handles those touches.
            if (keyMode)
                return;

            keyDownMode = true;

            // Right-hand mode, first half: R buttons set the iL flags, matching
            // keyPaintOneHandOne, which paints the left half of the pattern on the R buttons.
            if (step == 0 && modeClass.ModeCurr.handMode == ModeClass.HandMode.Right)
            {
                switch (((Button)sender).Name)
                {
                    case "R1":
                        iL1 = 1;
                        break;
                    case "R2":
                        iL2 = 1;
                        break;
                    case "R3":
                        iL3 = 1;
                        break;
                    case "R4":
                        iL4 = 1;
                        break;
                    case "R5":
                        iL5 = 1;
                        break;
                    case "R6":
                        iL6 = 1;
                        break;
                }
            }
            else if (step == 1 && modeClass.ModeCurr.handMode == ModeClass.HandMode.Left)
            {
                switch (((Button)sender).Name)
                {
                    case "L1":
                        iR1 = 1;
                        break;
                    case "L2":
                        iR2 = 1;
                        break;
                    case "L3":
                        iR3 = 1;
                        break;
                    case "L4":
                        iR4 = 1;
                        break;
                    case "L5":
                        iR5 = 1;
                        break;
                    case "L6":
                        iR6 = 1;
                        break;
                }
            }
            else switch (((Button)sender).Name)
            {
                case "L1":
                    iL1 = 1;
                    break;
                case "L2":
                    iL2 = 1;
                    break;
                case "L3":
                    iL3 = 1;
                    break;
                case "L4":
                    iL4 = 1;
                    break;
                case "L5":
                    iL5 = 1;
                    break;
                case "L6":
                    iL6 = 1;
                    break;
                case "R1":
                    iR1 = 1;
                    break;
                case "R2":
                    iR2 = 1;
                    break;
                case "R3":
                    iR3 = 1;
                    break;
                case "R4":
                    iR4 = 1;
                    break;
                case "R5":
                    iR5 = 1;
                    break;
                case "R6":
                    iR6 = 1;
                    break;
            }
        }

        [STAThread]
        static void test()
        {
            IFELanguage pLanguage = null;

            // IFELanguageの実装はMSCTFの一部のため、参照追加が必要。
            // Interopを使用するため、参照を追加したら「埋め込み Interop 型」のプロパティを「False」にする
            pLanguage = Activator.CreateInstance(Type.GetType("MainPage.mainPage")) as IFELanguage;

            pLanguage.Open();
            // 読み取り変換
            string pResult;
            pLanguage.GetConversion("たもつ", 0, 3, out pResult);
            
        }

     
        /// <summary>
        /// IFELanguage の定義部
        /// MSCTF.dll を参照に追加し、下記の定義部を記載すると、
        /// IME変換が出来るテストが可能になる
        /// </summary>
        [ComImport]
        [Guid("019F7152-E6DB-11d0-83C3-00C04FDDB82E")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IFELanguage
        {
            /// <summary>
            /// These members must stay in this order, because calls through an IUnknown-based COM
            /// interface go by vtable position.
            /// </summary>
            int Open();
            int Close();
            int GetJMorphResult(uint dwRequest, uint dwCMode, int cwchInput, [MarshalAs(UnmanagedType.LPWStr)] string pwchInput, IntPtr pfCInfo, out Object ppResult);
            int GetConversionModeCaps(ref uint pdwCaps);
            int GetPhonetic([MarshalAs(UnmanagedType.BStr)] string @string, int start, int length, [MarshalAs(UnmanagedType.BStr)] out string result);
            int GetConversion([MarshalAs(UnmanagedType.BStr)] string @string, int start, int length, [MarshalAs(UnmanagedType.BStr)] out string result);
        }

        /// <summary>
        /// Brings the process selected in cmbActive to the front so that sent input reaches it. Any
        /// failure is swallowed, including no selection (index -1) or a process that has exited;
        /// input then goes to the current foreground window.
        /// </summary>
        private void appToFront()
        {
            try
            {
                int i = list[cmbActive.SelectedIndex].pID;
                Process process = Process.GetProcessById(i);
                SetForegroundWindow(process.MainWindowHandle);
            }
            catch
            {

            }
        }

        //' ボタン TouchUp イベントハンドラです。
        //' いろいろしているが、一言で言えば、左右のstepを設け、タイムラグ中にキーダウンを認識したら左、
        //' 右が別々に動くようになっている
        private void Btn_TouchUp(object sender, TouchEventArgs e)
        {
            // In key assignment, each tap toggles the button's Tag between "on" and null. The
            // chord of toggled buttons then shows its current and its edited text.
            if (keyMode)
            {
                Button btn = sender as Button;
                if (btn == null)
                    return;
                if (btn.Tag == null)
                {
                    btn.Tag = "on";
                    btn.Background = new SolidColorBrush(Colors.Blue);
                    txtNew.Focus();
                }
                else
                {
                    btn.Tag = null;
                    btn.Background = new SolidColorBrush(SystemColors.ControlColor);
                }
                int r6 = 0, l6 = 0, l1 = 0, l2 = 0, l3 = 0, l4 = 0, l5 = 0, r1 = 0, r2 = 0, r3 = 0, r4 = 0, r5 = 0;
                if (R6.Tag != null) r6 = 1;
                if (L6.Tag != null) l6 = 1;
                if (L1.Tag != null) l1 = 1;
                if (L2.Tag != null) l2 = 1;
                if (L3.Tag != null) l3 = 1;
                if (L4.Tag != null) l4 = 1;
                if (L5.Tag != null) l5 = 1;
                if (R1.Tag != null) r1 = 1;
                if (R2.Tag != null) r2 = 1;
                if (R3.Tag != null) r3 = 1;
                if (R4.Tag != null) r4 = 1;
                if (R5.Tag != null) r5 = 1;

                // The index order r6, l6, l1..l5, r1..r5 must match the order used in
                // txtNew_LostFocus and in the input check below.
                lblOld.Text = matClass.inputMat[r6, l6, l1, l2, l3, l4, l5, r1, r2, r3, r4, r5];
                txtNew.Text = matClass.makeMat[r6, l6, l1, l2, l3, l4, l5, r1, r2, r3, r4, r5];
                return;
            }

            if (sb.Length == 0)
                return;
            
            //' キーの確認処理

            if (keyDownMode)
            {
                // One-hand mode, first release: the first half is kept in the iL flags and the iR
                // flags are cleared. Then step moves to 1 and the second-half hint is shown;
                // checking waits for the next release.
                if (step == 0 && modeClass.ModeCurr.handMode != ModeClass.HandMode.Both)
                {
                    step = 1;
                    lblStep.Text = step.ToString();
                    keyDownMode = false;
                    iR1 = 0;
                    iR2 = 0;
                    iR3 = 0;
                    iR4 = 0;
                    iR5 = 0;
                    iR6 = 0;
                    keyPaintOneHandTwo(sb[sb.Length - 1].ToString(), modeClass.ModeCurr.handMode);
                    return;
                }
                string getKey = matClass.inputMat[iR6, iL6, iL1, iL2, iL3, iL4, iL5, iR1, iR2, iR3, iR4, iR5];

                if (sb.Length > 0)
                {
                    char s = sb[sb.Length - 1];

                    // Only a matching chord removes the target from the queue. A wrong chord
                    // leaves it and just clears the flags below.
                    if (string.Compare(s.ToString(), getKey) == 0)
                    {
                        sb.Remove(sb.Length - 1, 1);
                        lblQue.Content = sb.ToString();
                        if (sb.Length > 0)
                        {
                            lblLetter.Content = sb[sb.Length - 1].ToString();
                            if (modeClass.ModeCurr.handMode == ModeClass.HandMode.Both)
                                keyPaint(sb[sb.Length - 1].ToString());
                            else
                                keyPaintOneHandOne(sb[sb.Length - 1].ToString(), modeClass.ModeCurr.handMode);
                        }
                    }
                }
                // Still true at this point, so the flags and step are always reset after a check,
                // right or wrong.
                if (keyDownMode)
                {
                    iL1 = 0;
                    iL2 = 0;
                    iL3 = 0;
                    iL4 = 0;
                    iL5 = 0;
                    iL6 = 0;
                    iR1 = 0;
                    iR2 = 0;
                    iR3 = 0;
                    iR4 = 0;
                    iR5 = 0;
                    iR6 = 0;
                    step = 0;
                    lblStep.Text = step.ToString();
                    keyDownMode = false;
                }
            }
        }

        private void sReturn()
        {
            appToFront();
            INPUT[] inputs = new INPUT[1];

            SendInput(1, ref inputs[0], Marshal.SizeOf(inputs[0]));
        }


  
        /// <summary>
        /// Unlike keyDwnStr, this does not call appToFront, so the character goes to the window
        /// that currently has focus.
        /// </summary>
        private void keyDwnStr2(Int16 key)
        {
            INPUT[] inputs = new INPUT[1];
            // 上げる
            inputs[0].type = INPUT_KEYBOARD;
            inputs[0].u.ki.wScan = key;
            inputs[0].u.ki.dwFlags = KEYEVENTF_UNICODE;
            inputs[0].u.ki.dwExtraInfo = IntPtr.Zero;
            inputs[0].u.ki.time = 0;
            SendInput(1, ref inputs[0], Marshal.SizeOf(inputs[0]));
        }

        private void keyDwnStr(Int16 key)
        {
            appToFront();

            INPUT[] inputs = new INPUT[1];
            // 上げる
            inputs[0].type = INPUT_KEYBOARD;
            inputs[0].u.ki.wScan = key;
            inputs[0].u.ki.dwFlags = KEYEVENTF_UNICODE;
            inputs[0].u.ki.dwExtraInfo = IntPtr.Zero;
            inputs[0].u.ki.time = 0;
            SendInput(1, ref inputs[0], Marshal.SizeOf(inputs[0]));
        }

        /// <summary>
        /// Sends key down and then key up with the same scan code. Map type 0 turns the virtual-key
        /// code into a scan code.
        /// </summary>
        private void keyDwn(Int16 key)
        {
            appToFront();

            INPUT[] inputs = new INPUT[1];
            // 上げる
            inputs[0].type = INPUT_KEYBOARD;
            inputs[0].u.ki.wVk = key;
            inputs[0].u.ki.wScan = (Int16)MapVirtualKey(inputs[0].u.ki.wVk, 0);
            inputs[0].u.ki.dwFlags = KEYEVENTF_EXTENDEDKEY;
            inputs[0].u.ki.dwExtraInfo = IntPtr.Zero;
            inputs[0].u.ki.time = 0;
            SendInput(1, ref inputs[0], Marshal.SizeOf(inputs[0]));
            inputs[0].u.ki.dwFlags = KEYEVENTF_KEYUP | KEYEVENTF_EXTENDEDKEY;
            SendInput(1, ref inputs[0], Marshal.SizeOf(inputs[0]));
        }

        /// <summary>
        /// Ctrl must go down before the key and be released only after it, or the target sees a
        /// plain key press.
        /// </summary>
        private void keyDwnCtrl(Int16 key)
        {
            appToFront();

            INPUT[] inputs = new INPUT[1];
            // 上げる
            inputs[0].type = INPUT_KEYBOARD;
            inputs[0].u.ki.wVk = VK_CONTROL;
            inputs[0].u.ki.wScan = (Int16)MapVirtualKey(inputs[0].u.ki.wVk, 0);
            inputs[0].u.ki.dwFlags = KEYEVENTF_EXTENDEDKEY;
            inputs[0].u.ki.dwExtraInfo = IntPtr.Zero;
            inputs[0].u.ki.time = 0;
            SendInput(1, ref inputs[0], Marshal.SizeOf(inputs[0]));

            inputs[0].type = INPUT_KEYBOARD;
            inputs[0].u.ki.wVk = key;
            inputs[0].u.ki.wScan = (Int16)MapVirtualKey(inputs[0].u.ki.wVk, 0);
            inputs[0].u.ki.dwFlags = KEYEVENTF_KEYDOWN;
            inputs[0].u.ki.dwExtraInfo = IntPtr.Zero;
            inputs[0].u.ki.time = 0;
            SendInput(1, ref inputs[0], Marshal.SizeOf(inputs[0]));
            inputs[0].u.ki.dwFlags = KEYEVENTF_KEYUP;
            SendInput(1, ref inputs[0], Marshal.SizeOf(inputs[0]));

            inputs[0].type = INPUT_KEYBOARD;
            inputs[0].u.ki.wVk = VK_CONTROL;
            inputs[0].u.ki.wScan = (Int16)MapVirtualKey(inputs[0].u.ki.wVk, 0);
            inputs[0].u.ki.dwFlags = KEYEVENTF_KEYUP | KEYEVENTF_EXTENDEDKEY;
            inputs[0].u.ki.dwExtraInfo = IntPtr.Zero;
            inputs[0].u.ki.time = 0;
            SendInput(1, ref inputs[0], Marshal.SizeOf(inputs[0]));
        }

        /// <summary>
        /// Shift must go down before the key and be released only after it, or the target sees the
        /// unshifted key.
        /// </summary>
        private void keyDwnShift(Int16 key)
        {
            appToFront();

            INPUT[] inputs = new INPUT[1];
            // 上げる
            inputs[0].type = INPUT_KEYBOARD;
            inputs[0].u.ki.wVk = VK_SHIFT;
            inputs[0].u.ki.wScan = (Int16)MapVirtualKey(inputs[0].u.ki.wVk, 0);
            inputs[0].u.ki.dwFlags = KEYEVENTF_EXTENDEDKEY;
            inputs[0].u.ki.dwExtraInfo = IntPtr.Zero;
            inputs[0].u.ki.time = 0;
            SendInput(1, ref inputs[0], Marshal.SizeOf(inputs[0]));

            inputs[0].type = INPUT_KEYBOARD;
            inputs[0].u.ki.wVk = key;
            inputs[0].u.ki.wScan = (Int16)MapVirtualKey(inputs[0].u.ki.wVk, 0);
            inputs[0].u.ki.dwFlags = KEYEVENTF_KEYDOWN;
            inputs[0].u.ki.dwExtraInfo = IntPtr.Zero;
            inputs[0].u.ki.time = 0;
            SendInput(1, ref inputs[0], Marshal.SizeOf(inputs[0]));
            inputs[0].u.ki.dwFlags = KEYEVENTF_KEYUP;
            SendInput(1, ref inputs[0], Marshal.SizeOf(inputs[0]));

            inputs[0].type = INPUT_KEYBOARD;
            inputs[0].u.ki.wVk = VK_SHIFT;
            inputs[0].u.ki.wScan = (Int16)MapVirtualKey(inputs[0].u.ki.wVk, 0);
            inputs[0].u.ki.dwFlags = KEYEVENTF_KEYUP | KEYEVENTF_EXTENDEDKEY;
            inputs[0].u.ki.dwExtraInfo = IntPtr.Zero;
            inputs[0].u.ki.time = 0;
            SendInput(1, ref inputs[0], Marshal.SizeOf(inputs[0]));
        }

        /// <summary>
        /// Applies ModeCurr to the screen. ThumbPos covers the whole window, and ThumbSize sits in
        /// the bottom-right corner: for 1200 by 461 with a 20 by 20 thumb, its margin is 1180, 441.
        /// </summary>
        private void modeSet()
        {
            switch (modeClass.ModeCurr.handMode)
            {
                case ModeClass.HandMode.Both:
                    Rhand.Visibility = Visibility.Visible;
                    Lhand.Visibility = Visibility.Visible;
                    rdbBoth.IsChecked = true;
                    break;
                case ModeClass.HandMode.Right:
                    Rhand.Visibility = Visibility.Visible;
                    Lhand.Visibility = Visibility.Collapsed;
                    rdbRight.IsChecked = true;
                    break;
                case ModeClass.HandMode.Left:
                    Rhand.Visibility = Visibility.Collapsed;
                    Lhand.Visibility = Visibility.Visible;
                    rdbLeft.IsChecked = true;
                    break;
            }

            switch (modeClass.ModeCurr.fingerMode)
            {
                case ModeClass.FingerMode.Six:
                    R6.Visibility = Visibility.Visible;
                    L6.Visibility = Visibility.Visible;
                    rdbSix.IsChecked = true;
                    break;
                case ModeClass.FingerMode.Five:
                    R6.Visibility = Visibility.Collapsed;
                    L6.Visibility = Visibility.Collapsed;
                    rdbFive.IsChecked = true;
                    break;
            }

            Width = modeClass.ModeCurr.width;
            Height = modeClass.ModeCurr.height;
            Opacity = modeClass.ModeCurr.opacity;

            ThumbPos.Width = modeClass.ModeCurr.width;
            ThumbPos.Height = modeClass.ModeCurr.height;
            ThumbSize.Margin = new Thickness(modeClass.ModeCurr.width - ThumbSize.Width, modeClass.ModeCurr.height - ThumbSize.Height, 0, 0);
        }


        private void posSizeFirst(Button btn)
        {
            posSize.first(btn.Name, Canvas.GetLeft(btn), Canvas.GetTop(btn), btn.Width, btn.Height);
        }

        /// <summary>
        /// Rebuilds posSize from the buttons' current canvas positions in the fixed order L1..L6,
        /// R1..R6. A button with no Canvas.Left or Canvas.Top set yields NaN.
        /// </summary>
        private async void posSizeFirstSet()
        {
            posSize.PosSize.Clear();
            posSizeFirst(L1);
            posSizeFirst(L2);
            posSizeFirst(L3);
            posSizeFirst(L4);
            posSizeFirst(L5);
            posSizeFirst(L6);
            posSizeFirst(R1);
            posSizeFirst(R2);
            posSizeFirst(R3);
            posSizeFirst(R4);
            posSizeFirst(R5);
            posSizeFirst(R6);
            // The statements after this await run only once MatRead completes.
            await matClass.MatRead(true);
            mainWindow = this;
            iL1 = 0;
            iL2 = 0;
            iL3 = 0;
            iL4 = 0;
            iL5 = 0;
            iL6 = 0;
            iR1 = 0;
            iR2 = 0;
            iR3 = 0;
            iR4 = 0;
            iR5 = 0;
            iR6 = 0;

        }

        //' もし、新しい入力テキストにフォーカスがあるのにまだキーが押されていなかったら（＝newload==true)
        //'     そして、キーが一つも押されていなかったら、
        //'     初期入力状態に戻しておく

        private void InputBox_GotFocus(object sender, RoutedEventArgs e)
        {
            
            if (newload == true)
            {
                iL1 = 0;
                iL2 = 0;
                iL3 = 0;
                iL4 = 0;
                iL5 = 0;
                iL6 = 0;
                iR1 = 0;
                iR2 = 0;
                iR3 = 0;
                iR4 = 0;
                iR5 = 0;
                iR6 = 0;
                newload = false;
            }
        }

        private void InputBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void btnMode_Tapped(object sender, TouchEventArgs e)
        {


        }

        public void flyoutControl(bool deal)
        {
            dealYesNo = deal;
        }



        private void sizeChangeDefault()
        {
            posSizeDefault.CopyTo(posSize);
    
            foreach (PosSizeClass.PosSizeBase posSizeBase  in posSize.PosSize)
            {
                Button btn = null;
                
                switch (posSizeBase.name)
                {
                    case "L1":
                        btn = L1;
                        break;
                    case "L2":
                        btn = L2;
                        break;
                    case "L3":
                        btn = L3;
                        break;
                    case "L4":
                        btn = L4;
                        break;
                    case "L5":
                        btn = L5;
                        break;
                    case "L6":
                        btn = L6;
                        break;
                    case "R1":
                        btn = R1;
                        break;
                    case "R2":
                        btn = R2;
                        break;
                    case "R3":
                        btn = R3;
                        break;
                    case "R4":
                        btn = R4;
                        break;
                    case "R5":
                        btn = R5;
                        break;
                    case "R6":
                        btn = R6;
                        break;
                    default:
                        continue;
                }

                Canvas.SetLeft(btn, posSizeBase.posSize.posX);         //ボタン位置と大きさ変更
                Canvas.SetTop(btn, posSizeBase.posSize.posY);
                btn.Width = posSizeBase.posSize.width;
                btn.Height = posSizeBase.posSize.height;

                // Thumbs are found as "ThumbPos" plus the entry name, e.g. "ThumbPosL3", so the
                // XAML names must follow that pattern.
                Thumb thumbPos = (Thumb)FindName("ThumbPos" + posSizeBase.name);
                Canvas.SetLeft(thumbPos, posSizeBase.posSize.posX);    //移動打ち出し変更
                Canvas.SetTop(thumbPos, posSizeBase.posSize.posY);
                thumbPos.Width = posSizeBase.posSize.width;
                thumbPos.Height = posSizeBase.posSize.height;

            }

    }

        private async Task sizeChangeLoad(bool def)
        {
            PosSizeClass posSizeBak = new PosSizeClass();
            posSize.CopyTo(posSizeBak);

            String st = stateMode;

            // On a failed read, posSize is rebuilt from the backup taken just above.
            if (! await posSize.PosSizeRead(def))
            {
                posSize = new PosSizeClass();
                posSizeBak.CopyTo(posSize);
            }

            String stLoaded = stateMode;
            stateMode = st;
            foreach (PosSizeClass.PosSizeBase posSizeBase in posSize.PosSize)
            {
                Button btn = null;

                switch (posSizeBase.name)
                {
                    case "L1":
                        btn = L1;
                        break;
                    case "L2":
                        btn = L2;
                        break;
                    case "L3":
                        btn = L3;
                        break;
                    case "L4":
                        btn = L4;
                        break;
                    case "L5":
                        btn = L5;
                        break;
                    case "L6":
                        btn = L6;
                        break;
                    case "R1":
                        btn = R1;
                        break;
                    case "R2":
                        btn = R2;
                        break;
                    case "R3":
                        btn = R3;
                        break;
                    case "R4":
                        btn = R4;
                        break;
                    case "R5":
                        btn = R5;
                        break;
                    case "R6":
                        btn = R6;
                        break;
                    default:
                        continue;
                }

                Canvas.SetLeft(btn, posSizeBase.posSize.posX);         //ボタン位置と大きさ変更
                Canvas.SetTop(btn, posSizeBase.posSize.posY);
                btn.Width = posSizeBase.posSize.width;
                btn.Height = posSizeBase.posSize.height;

                Thumb thumbPos = (Thumb)FindName("ThumbPos" + posSizeBase.name);
                Canvas.SetLeft(thumbPos, posSizeBase.posSize.posX);    //移動打ち出し変更
                Canvas.SetTop(thumbPos, posSizeBase.posSize.posY);
                thumbPos.Width = posSizeBase.posSize.width;
                thumbPos.Height = posSizeBase.posSize.height;
            }
            stateMode = stLoaded;
        }
        private void btnDefault_Tapped(object sender, TouchEventArgs e)
        {

            sizeChangeDefault();
        }

        private async void btnOpen_Tapped(object sender, TouchEventArgs e)
        {
            await sizeChangeLoad(false);
        }

        private PosSizeClass.PosSizeBase posSizeSetEvery (Button btn)
        {
            PosSizeClass.PosSizeBase posSizeBase = new PosSizeClass.PosSizeBase();
            posSizeBase.name = btn.Name;
            posSizeBase.posSize.posX = Canvas.GetLeft(btn);
            posSizeBase.posSize.posY = Canvas.GetTop(btn);
            posSizeBase.posSize.width = btn.Width;
            posSizeBase.posSize.height = btn.Height;
            return posSizeBase;
        }

        private void posSizeSet()                      //現在のレイアウトをconfigファイルに書き込むときに配列にセット
        {
            // Same fixed order as posSizeFirstSet, so SameAs compares matching entries.
            posSize.PosSize.Clear();
            PosSizeClass.PosSizeBase posSizeBase = posSizeSetEvery(L1);
            posSize.PosSize.Add(posSizeBase);
            posSizeBase = posSizeSetEvery(L2);
            posSize.PosSize.Add(posSizeBase);
            posSizeBase = posSizeSetEvery(L3);
            posSize.PosSize.Add(posSizeBase);
            posSizeBase = posSizeSetEvery(L4);
            posSize.PosSize.Add(posSizeBase);
            posSizeBase = posSizeSetEvery(L5);
            posSize.PosSize.Add(posSizeBase);
            posSizeBase = posSizeSetEvery(L6);
            posSize.PosSize.Add(posSizeBase);
            posSizeBase = posSizeSetEvery(R1);
            posSize.PosSize.Add(posSizeBase);
            posSizeBase = posSizeSetEvery(R2);
            posSize.PosSize.Add(posSizeBase);
            posSizeBase = posSizeSetEvery(R3);
            posSize.PosSize.Add(posSizeBase);
            posSizeBase = posSizeSetEvery(R4);
            posSize.PosSize.Add(posSizeBase);
            posSizeBase = posSizeSetEvery(R5);
            posSize.PosSize.Add(posSizeBase);
            posSizeBase = posSizeSetEvery(R6);
            posSize.PosSize.Add(posSizeBase);
        }

        private async void btnSave_Tapped(object sender, TouchEventArgs e)
        {
            posSizeSet();
            await posSize.PosSizeWrite(false);
        }

        private void Btn_Release(object sender, RoutedEventArgs e)
        {
            // Flags are cleared only when neither typing nor key assignment is active.
            if (! inputMode && ! keyMode)
            {
                iL1 = 0;
                iL2 = 0;
                iL3 = 0;
                iL4 = 0;
                iL5 = 0;
                iL6 = 0;
                iR1 = 0;
                iR2 = 0;
                iR3 = 0;
                iR4 = 0;
                iR5 = 0;
                iR6 = 0;
            }
        }

        /// <summary>
        /// ModeCurr refers to the entry in modeClass.Mode after a successful read, so this change
        /// is saved by the next ModeWrite.
        /// </summary>
        private void rdbHand_Tapped(object sender, TouchEventArgs e)
        {
            RadioButton rdb = sender as RadioButton;

            switch (rdb.Name)
            {
                case "rdbBoth":
                    modeClass.ModeCurr.handMode = ModeClass.HandMode.Both;
                    break;
                case "rdbRight":
                    modeClass.ModeCurr.handMode = ModeClass.HandMode.Right;
                    break;
                case "rdbLeft":
                    modeClass.ModeCurr.handMode = ModeClass.HandMode.Left;
                    break;
            }

            modeSet();
        }

        private void rdbFinger_Tapped(object sender, TouchEventArgs e)
        {
            RadioButton rdb = sender as RadioButton;
            switch (rdb.Name)

            {
                case "rdbSix":
                    modeClass.ModeCurr.fingerMode = ModeClass.FingerMode.Six;
                    break;
                case "rdbFive":
                    modeClass.ModeCurr.fingerMode = ModeClass.FingerMode.Five;
                    break;
            }

            modeSet();
        }

        private async void btnRegist_Tapped(object sender, TouchEventArgs e)
        {

            inputMode = true;

            cvsBtn.Visibility = Visibility.Collapsed;
            Lhand.Background = null;
            Rhand.Background = null;
            cvsBtn.Background = null;
            cvsInput.Background = null;
            L1.Tag = null;
            L2.Tag = null;
            L3.Tag = null;
            L4.Tag = null;
            L5.Tag = null;
            L6.Tag = null;
            R1.Tag = null;
            R2.Tag = null;
            R3.Tag = null;
            R4.Tag = null;
            R5.Tag = null;
            R6.Tag = null;

            await modeClass.ModeWrite();

            iL1 = 0;
            iL2 = 0;
            iL3 = 0;
            iL4 = 0;
            iL5 = 0;
            iL6 = 0;
            iR1 = 0;
            iR2 = 0;
            iR3 = 0;
            iR4 = 0;
            iR5 = 0;
            iR6 = 0;
        }

        private async void btnCancel_Tapped(object sender, TouchEventArgs e)
        {
       
            inputMode = true;

            cvsBtn.Visibility = Visibility.Collapsed;
            Lhand.Background = null;
            Rhand.Background = null;
            cvsBtn.Background = null;
            cvsInput.Background = null;
            L1.Tag = null;
            L2.Tag = null;
            L3.Tag = null;
            L4.Tag = null;
            L5.Tag = null;
            L6.Tag = null;
            R1.Tag = null;
            R2.Tag = null;
            R3.Tag = null;
            R4.Tag = null;
            R5.Tag = null;
            R6.Tag = null;

            // Discards mode edits by rereading Mode.xml and selecting the stateMode entry again.
            await modeClass.ModeRead();
            foreach (ModeClass.ModeOrg orgMode in modeClass.Mode)
            {
                if (orgMode.name == stateMode)
                {
                    modeClass.ModeCurr = orgMode;
                    break;
                }
            }
            

            modeSet();
            iL1 = 0;
            iL2 = 0;
            iL3 = 0;
            iL4 = 0;
            iL5 = 0;
            iL6 = 0;
            iR1 = 0;
            iR2 = 0;
            iR3 = 0;
            iR4 = 0;
            iR5 = 0;
            iR6 = 0;
        }

        private void btnKey_Tapped(object sender, TouchEventArgs e)
        {
            keyMode = true;

            // Edits go to makeMat. btnKeySet_Tapped applies them with MatCopyFrom and writes them;
            // btnKeyCancel_Tapped does not.
            matClass.MatCopyTo(matClass.makeMat);

            cvsInput.Visibility = Visibility.Collapsed;
            cvsKey.Visibility = Visibility.Visible;



        }

        /// <summary>
        /// Stores the text for the chord currently toggled on, using the same index order as the
        /// inputMat lookups.
        /// </summary>
        private void txtNew_LostFocus(object sender, RoutedEventArgs e)
        {
            int r6 = 0, l6 = 0, l1 = 0, l2 = 0, l3 = 0, l4 = 0, l5 = 0, r1 = 0, r2 = 0, r3 = 0, r4 = 0, r5 = 0;
            if (R6.Tag != null) r6 = 1;
            if (L6.Tag != null) l6 = 1;
            if (L1.Tag != null) l1 = 1;
            if (L2.Tag != null) l2 = 1;
            if (L3.Tag != null) l3 = 1;
            if (L4.Tag != null) l4 = 1;
            if (L5.Tag != null) l5 = 1;
            if (R1.Tag != null) r1 = 1;
            if (R2.Tag != null) r2 = 1;
            if (R3.Tag != null) r3 = 1;
            if (R4.Tag != null) r4 = 1;
            if (R5.Tag != null) r5 = 1;
            matClass.makeMat[r6, l6, l1, l2, l3, l4, l5, r1, r2, r3, r4, r5] = txtNew.Text;

        }

        private void btnKeyClear(Button btn)
        {
            if (btn.Tag != null)
            {
                btn.Tag = null;
                // The same grey keyPaintSub uses for unlit keys.
                btn.Background = new SolidColorBrush(Color.FromArgb(255, 221, 221, 221));
            }
        }

        private async void btnKeySet_Tapped(object sender, TouchEventArgs e)
        {
            keyMode = false;

            btnKeyClear(R6);
            btnKeyClear(L6);
            btnKeyClear(L1);
            btnKeyClear(L2);
            btnKeyClear(L3);
            btnKeyClear(L4);
            btnKeyClear(L5);
            btnKeyClear(R1);
            btnKeyClear(R2);
            btnKeyClear(R3);
            btnKeyClear(R4);
            btnKeyClear(R5);
            
            matClass.MatCopyFrom(matClass.makeMat);
            await matClass.MatWrite(true);

            cvsKey.Visibility = Visibility.Collapsed;
            cvsInput.Visibility = Visibility.Visible;
            lblOld.Text = string.Empty;
            txtNew.Text = string.Empty;

            iL1 = 0;
            iL2 = 0;
            iL3 = 0;
            iL4 = 0;
            iL5 = 0;
            iL6 = 0;
            iR1 = 0;
            iR2 = 0;
            iR3 = 0;
            iR4 = 0;
            iR5 = 0;
            iR6 = 0;

            // Rereading makes ModeCurr refer to a list entry again, replacing the modeClassFirst
            // copy set in btnKey_TouchDown.
            await modeClass.ModeRead();
            foreach (ModeClass.ModeOrg orgMode in modeClass.Mode)
            {
                if (orgMode.name == stateMode)
                {
                    modeClass.ModeCurr = orgMode;
                    break;
                }
            }

            modeSet();
        }

        private async void btnKeyCancel_Tapped(object sender, TouchEventArgs e)
        {
            keyMode = false;

            btnKeyClear(R6);
            btnKeyClear(L6);
            btnKeyClear(L1);
            btnKeyClear(L2);
            btnKeyClear(L3);
            btnKeyClear(L4);
            btnKeyClear(L5);
            btnKeyClear(R1);
            btnKeyClear(R2);
            btnKeyClear(R3);
            btnKeyClear(R4);
            btnKeyClear(R5);

            cvsKey.Visibility = Visibility.Collapsed;
            cvsInput.Visibility = Visibility.Visible;
            lblOld.Text = string.Empty;
            txtNew.Text = string.Empty;

            iL1 = 0;
            iL2 = 0;
            iL3 = 0;
            iL4 = 0;
            iL5 = 0;
            iL6 = 0;
            iR1 = 0;
            iR2 = 0;
            iR3 = 0;
            iR4 = 0;
            iR5 = 0;
            iR6 = 0;

            await modeClass.ModeRead();
            foreach (ModeClass.ModeOrg orgMode in modeClass.Mode)
            {
                if (orgMode.name == stateMode)
                {
                    modeClass.ModeCurr = orgMode;
                    break;
                }
            }

            modeSet();
        }

        private async void btnKeyOpen_Tapped(object sender, TouchEventArgs e)
        {
            
            await matClass.MatRead(false);

        }

        private async void btnKeySave_Tapped(object sender, TouchEventArgs e)
        {
            await matClass.MatWrite(false);
        }

        private void btnKeyDefault_Tapped(object sender, TouchEventArgs e)
        {
            matClass.Default();
        }


        /// <summary>
        /// Starts layout editing. keyMode blocks Btn_TouchDown while the move and size thumbs are
        /// shown.
        /// </summary>
        private void btnMode_TouchUp(object sender, TouchEventArgs e)
        {

            if (inputMode)
            {
                keyMode = true;

                ThumbPosR1.Visibility = Visibility.Visible;          //移動打ち出し表示
                ThumbR1.Visibility = Visibility.Visible;
                ThumbPosR2.Visibility = Visibility.Visible;
                ThumbR2.Visibility = Visibility.Visible;
                ThumbPosR3.Visibility = Visibility.Visible;
                ThumbR3.Visibility = Visibility.Visible;
                ThumbPosR4.Visibility = Visibility.Visible;
                ThumbR4.Visibility = Visibility.Visible;
                ThumbPosR5.Visibility = Visibility.Visible;
                ThumbR5.Visibility = Visibility.Visible;
                ThumbPosR6.Visibility = Visibility.Visible;
                ThumbR6.Visibility = Visibility.Visible;
                ThumbPosL1.Visibility = Visibility.Visible;
                ThumbL1.Visibility = Visibility.Visible;
                ThumbPosL2.Visibility = Visibility.Visible;
                ThumbL2.Visibility = Visibility.Visible;
                ThumbPosL3.Visibility = Visibility.Visible;
                ThumbL3.Visibility = Visibility.Visible;
                ThumbPosL4.Visibility = Visibility.Visible;
                ThumbL4.Visibility = Visibility.Visible;
                ThumbPosL5.Visibility = Visibility.Visible;
                ThumbL5.Visibility = Visibility.Visible;
                ThumbPosL6.Visibility = Visibility.Visible;
                ThumbL6.Visibility = Visibility.Visible;
                inputMode = false;

                cvsBtn.Visibility = Visibility.Visible;
                cvsBtn.Background = new SolidColorBrush(Colors.DarkBlue);
                cvsInput.Visibility = Visibility.Collapsed;

                // A new instance is needed because CopyTo appends to the target instead of
                // replacing its entries.
                fstPosSize = new PosSizeClass();
                posSize.CopyTo(fstPosSize);

            }

            iL1 = 0;
            iL2 = 0;
            iL3 = 0;
            iL4 = 0;
            iL5 = 0;
            iL6 = 0;
            iR1 = 0;
            iR2 = 0;
            iR3 = 0;
            iR4 = 0;
            iR5 = 0;
            iR6 = 0;
        }


        private void listSet()
        {
            ProcessTable();

            cmbActive.Items.Clear();
             foreach (pro pr in list)
             {
                 cmbActive.Items.Add(pr.name);
             }

            if (cmbActive.Items.Count > 0)
                cmbActive.SelectedIndex = 0;
        }

        /// <summary>
        /// Lists only processes with a main window title, sorted by process name, so the list index
        /// matches the combo box.
        /// </summary>
        private void ProcessTable()
        {
            // リストの取得
            System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcesses();
            // プロセス名でソート
            Array.Sort(processes, new ProcComparator());

            list = new List<pro>();
            // プロセス数だけ繰り返し。
            pro pr;
            foreach (System.Diagnostics.Process process in processes)
            {
                // タイトルの長さが0以上の要素のみ追加をする。
                if (process.MainWindowTitle.Length != 0)
                {
                    pr = new pro();
                    pr.pID = process.Id;
                    pr.name = process.ProcessName + " - " + process.MainWindowTitle;
                    list.Add(pr);
                }

            }

        }

        private void InputBox_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        public class pro
        {
            public int pID;
            public string name;
        }

        /// <summary>
        /// Resets the mode to the XAML default (both hands, six fingers), so every button is
        /// visible and can be assigned.
        /// </summary>
        private void btnKey_TouchDown(object sender, TouchEventArgs e)
        {
            modeClassFirst.CopyTo(modeClass);
            modeSet();
            keyMode = true;

            matClass.MatCopyTo(matClass.makeMat);

            cvsInput.Visibility = Visibility.Collapsed;
            cvsKey.Visibility = Visibility.Visible;
        }



        private async void btnCancel_TouchDown(object sender, TouchEventArgs e)
        {

            inputMode = true;

            cvsBtn.Visibility = Visibility.Collapsed;
            cvsInput.Visibility = Visibility.Visible;
            L1.Tag = null;
            L2.Tag = null;
            L3.Tag = null;
            L4.Tag = null;
            L5.Tag = null;
            L6.Tag = null;
            R1.Tag = null;
            R2.Tag = null;
            R3.Tag = null;
            R4.Tag = null;
            R5.Tag = null;
            R6.Tag = null;

            // Rereads PosSize.xml. If it cannot be opened, the layout from before the read is
            // restored.
            await sizeChangeLoad(true);

            await modeClass.ModeRead();
            foreach (ModeClass.ModeOrg orgMode in modeClass.Mode)
            {
                if (orgMode.name == stateMode)
                {
                    modeClass.ModeCurr = orgMode;
                    break;
                }
            }

            modeSet();
            iL1 = 0;
            iL2 = 0;
            iL3 = 0;
            iL4 = 0;
            iL5 = 0;
            iL6 = 0;
            iR1 = 0;
            iR2 = 0;
            iR3 = 0;
            iR4 = 0;
            iR5 = 0;
            iR6 = 0;

            keyMode = false;

            ThumbPosR1.Visibility = Visibility.Collapsed;          //移動打ち出し非表示
            ThumbR1.Visibility = Visibility.Collapsed;
            ThumbPosR2.Visibility = Visibility.Collapsed;
            ThumbR2.Visibility = Visibility.Collapsed;
            ThumbPosR3.Visibility = Visibility.Collapsed;
            ThumbR3.Visibility = Visibility.Collapsed;
            ThumbPosR4.Visibility = Visibility.Collapsed;
            ThumbR4.Visibility = Visibility.Collapsed;
            ThumbPosR5.Visibility = Visibility.Collapsed;
            ThumbR5.Visibility = Visibility.Collapsed;
            ThumbPosR6.Visibility = Visibility.Collapsed;
            ThumbR6.Visibility = Visibility.Collapsed;
            ThumbPosL1.Visibility = Visibility.Collapsed;
            ThumbL1.Visibility = Visibility.Collapsed;
            ThumbPosL2.Visibility = Visibility.Collapsed;
            ThumbL2.Visibility = Visibility.Collapsed;
            ThumbPosL3.Visibility = Visibility.Collapsed;
            ThumbL3.Visibility = Visibility.Collapsed;
            ThumbPosL4.Visibility = Visibility.Collapsed;
            ThumbL4.Visibility = Visibility.Collapsed;
            ThumbPosL5.Visibility = Visibility.Collapsed;
            ThumbL5.Visibility = Visibility.Collapsed;
            ThumbPosL6.Visibility = Visibility.Collapsed;
            ThumbL6.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The edited layout is captured and saved first. Then ModeCurr takes the current window
        /// size and opacity and is copied by value into the stateMode entry, which is needed when
        /// ModeCurr is not that entry, as after btnKey_TouchDown.
        /// </summary>
        private async void btnRegist_TouchDown(object sender, TouchEventArgs e)
        {

            inputMode = true;

            cvsBtn.Visibility = Visibility.Collapsed;
            Lhand.Background = null;
            Rhand.Background = null;
            cvsBtn.Background = null;
            cvsInput.Visibility = Visibility.Visible;
            L1.Tag = null;
            L2.Tag = null;
            L3.Tag = null;
            L4.Tag = null;
            L5.Tag = null;
            L6.Tag = null;
            R1.Tag = null;
            R2.Tag = null;
            R3.Tag = null;
            R4.Tag = null;
            R5.Tag = null;
            R6.Tag = null;

            posSizeFirstSet();
            // posSizeFirstSet rebuilds posSize before its first await, so this write sees the
            // edited layout.
            await posSize.PosSizeWrite(true);

            modeClass.ModeCurr.width = Width;
            modeClass.ModeCurr.height = Height;
            modeClass.ModeCurr.opacity = Opacity;
            foreach (ModeClass.ModeOrg modeOrg in modeClass.Mode)
            {
                if (modeOrg.name == stateMode)
                {
                    modeClass.ModeCurr.CopyTo(modeOrg);
                    break;
                }
            }
            await modeClass.ModeWrite();

            modeSet();
            iL1 = 0;
            iL2 = 0;
            iL3 = 0;
            iL4 = 0;
            iL5 = 0;
            iL6 = 0;
            iR1 = 0;
            iR2 = 0;
            iR3 = 0;
            iR4 = 0;
            iR5 = 0;
            iR6 = 0;

            keyMode = false;

            ThumbPosR1.Visibility = Visibility.Hidden;          //移動打ち出し非表示
            ThumbR1.Visibility = Visibility.Hidden;
            ThumbPosR2.Visibility = Visibility.Hidden;
            ThumbR2.Visibility = Visibility.Hidden;
            ThumbPosR3.Visibility = Visibility.Hidden;
            ThumbR3.Visibility = Visibility.Hidden;
            ThumbPosR4.Visibility = Visibility.Hidden;
            ThumbR4.Visibility = Visibility.Hidden;
            ThumbPosR5.Visibility = Visibility.Hidden;
            ThumbR5.Visibility = Visibility.Hidden;
            ThumbPosR6.Visibility = Visibility.Hidden;
            ThumbR6.Visibility = Visibility.Hidden;
            ThumbPosL1.Visibility = Visibility.Hidden;
            ThumbL1.Visibility = Visibility.Hidden;
            ThumbPosL2.Visibility = Visibility.Hidden;
            ThumbL2.Visibility = Visibility.Hidden;
            ThumbPosL3.Visibility = Visibility.Hidden;
            ThumbL3.Visibility = Visibility.Hidden;
            ThumbPosL4.Visibility = Visibility.Hidden;
            ThumbL4.Visibility = Visibility.Hidden;
            ThumbPosL5.Visibility = Visibility.Hidden;
            ThumbL5.Visibility = Visibility.Hidden;
            ThumbPosL6.Visibility = Visibility.Hidden;
            ThumbL6.Visibility = Visibility.Hidden;
        }

        private void Main_Closed(object sender, EventArgs e)
        {
            typeSetting.typeSettingOrg.keyListNo = cmbKeyList.SelectedIndex;
            typeSetting.typeSettingOrg.guid = GuidMode;
            typeSetting.typeSettingOrg.speed = sldTime.Value;
            typeSetting.TypeSettingWrite();
        }

        private void btnDefault_TouchUp(object sender, TouchEventArgs e)
        {
            sizeChangeDefault();
            modeClassFirst.CopyTo(modeClass);
            modeSet();
        }


        private void onDragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Resizes a hand canvas. The change is rejected if either size would become negative, e.g.
        /// width 30 with a change of -40.
        /// </summary>
        private void onDragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            Canvas cvs = null;


            switch (((Thumb)sender).Name)
            {
                case "ThumbRhand":
                    cvs = Rhand;
                    break;
                case "ThumbLhand":
                    cvs = Lhand;
                    break;
            }

            double _y = cvs.Height;
            double _x = cvs.Width;

            _y = _y + e.VerticalChange;
            _x = _x + e.HorizontalChange;

            if (_x >= 0 && _y >= 0)
            {
                cvs.Width = _x;
                cvs.Height = _y;
            }
        }

        private void onDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }



        private void onDragStartedF(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Resizes a button from its corner thumb. The thumb's margin keeps it at the bottom-right:
        /// a new width of 120 with a 20-wide thumb gives a left margin of 100. The move overlay is
        /// resized to match.
        /// </summary>
        private void onDragDeltaF(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {

            Button btn = new Button();
            Thumb thumbPos = new Thumb();
            switch (((Thumb)sender).Name)
            {
                case "ThumbR1":
                    btn = R1;
                    thumbPos = ThumbPosR1;
                    break;
                case "ThumbR2":
                    btn = R2;
                    thumbPos = ThumbPosR2;
                    break;
                case "ThumbR3":
                    btn = R3;
                    thumbPos = ThumbPosR3;
                    break;
                case "ThumbR4":
                    btn = R4;
                    thumbPos = ThumbPosR4;
                    break;
                case "ThumbR5":
                    btn = R5;
                    thumbPos = ThumbPosR5;
                    break;
                case "ThumbR6":
                    btn = R6;
                    thumbPos = ThumbPosR6;
                    break;
                case "ThumbL1":
                    btn = L1;
                    thumbPos = ThumbPosL1;
                    break;
                case "ThumbL2":
                    btn = L2;
                    thumbPos = ThumbPosL2;
                    break;
                case "ThumbL3":
                    btn = L3;
                    thumbPos = ThumbPosL3;
                    break;
                case "ThumbL4":
                    btn = L4;
                    thumbPos = ThumbPosL4;
                    break;
                case "ThumbL5":
                    btn = L5;
                    thumbPos = ThumbPosL5;
                    break;
                case "ThumbL6":
                    btn = L6;
                    thumbPos = ThumbPosL6;
                    break;
            }

            double _y = btn.Height;
            double _x = btn.Width;

            _y = _y + e.VerticalChange;
            _x = _x + e.HorizontalChange;

            if (_x >= 0 && _y >= 0)
            {
                ((Thumb)sender).Margin = new Thickness(_x - ((Thumb)sender).Width, _y - ((Thumb)sender).Height, 0, 0);
                btn.Width = _x;
                btn.Height = _y;
                thumbPos.Width = _x;
                thumbPos.Height = _y;

            }
        }

        private void onDragCompletedF(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void onDragStartedPos(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Moves a hand canvas or a button. For a button, the move thumb (the sender) shifts by the
        /// same amount so it stays over the button.
        /// </summary>
        private void onDragDeltaPos(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            Canvas cvs = null;
            Button btn = null;

            switch (((Thumb)sender).Name)
            {
                case "ThumbPosRhand":
                    cvs = Rhand;
                    break;
                case "ThumbPosLhand":
                    cvs = Lhand;
                    break;
                case "ThumbPosR1":
                    btn = R1;
                    break;
                case "ThumbPosR2":
                    btn = R2;
                    break;
                case "ThumbPosR3":
                    btn = R3;
                    break;
                case "ThumbPosR4":
                    btn = R4;
                    break;
                case "ThumbPosR5":
                    btn = R5;
                    break;
                case "ThumbPosR6":
                    btn = R6;
                    break;
                case "ThumbPosL1":
                    btn = L1;
                    break;
                case "ThumbPosL2":
                    btn = L2;
                    break;
                case "ThumbPosL3":
                    btn = L3;
                    break;
                case "ThumbPosL4":
                    btn = L4;
                    break;
                case "ThumbPosL5":
                    btn = L5;
                    break;
                case "ThumbPosL6":
                    btn = L6;
                    break;
            }


            if (btn == null)
            {

                double _tmpPositionUpDown = Canvas.GetTop(cvs) + e.VerticalChange;
                double _tmpPositionLeftRight = Canvas.GetLeft(cvs) + e.HorizontalChange;


                Canvas.SetLeft(cvs, _tmpPositionLeftRight);
                Canvas.SetTop(cvs, _tmpPositionUpDown);
            }
            else
            {
                double _tmpPositionUpDown = Canvas.GetTop(btn) + e.VerticalChange;
                double _tmpPositionLeftRight = Canvas.GetLeft(btn) + e.HorizontalChange;


                Canvas.SetLeft(btn, _tmpPositionLeftRight);
                Canvas.SetTop(btn, _tmpPositionUpDown);
                Canvas.SetLeft((Thumb)sender, Canvas.GetLeft((Thumb)sender) + e.HorizontalChange);
                Canvas.SetTop((Thumb)sender, Canvas.GetTop((Thumb)sender) + e.VerticalChange);
            }
        }

        private void onDragCompletedPos(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void onDragStartedP(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Moves the whole window. A move that would put Left or Top below 0 is ignored entirely.
        /// </summary>
        private void onDragDeltaP(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
                double _tmpPositionUpDown = Main.Top + e.VerticalChange;
                double _tmpPositionLeftRight = Main.Left + e.HorizontalChange;
                if (_tmpPositionLeftRight >= 0 && _tmpPositionUpDown >= 0)
                {
                    Main.Left = _tmpPositionLeftRight;
                    Main.Top = _tmpPositionUpDown;
                }
        }

        private void onDragCompletedP(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void onDragStartedS(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void onDragCompletedS(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }
        /// <summary>
        /// Resizes the window, keeping the ThumbPos overlay and the corner ThumbSize in step, as
        /// modeSet does. ModeCurr picks up the new size only when btnRegist_TouchDown runs.
        /// </summary>
        private void onDragDeltaS(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {

 
            double _y = Main.Height;
            double _x = Main.Width;


            _y = _y + e.VerticalChange;
            _x = _x + e.HorizontalChange;



            if (_x >= 0 && _y >= 0)
            {
                Main.Width = _x;
                Main.Height = _y;
                ThumbPos.Width = _x;
                ThumbPos.Height = _y;

                ThumbSize.Margin = new Thickness(_x - ThumbSize.Width, _y - ThumbSize.Height, 0, 0);

            }
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is divided by 100, so 90 gives opacity 0.9.
            this.Opacity = ((Slider)sender).Value / 100;
        }
 
        private void btnSet_TouchDown(object sender, TouchEventArgs e)
        {
            listSet();
        }

        private void btnClose_TouchDown(object sender, TouchEventArgs e)
        {
            this.Close();
        }

        private void btnStartStop_TouchDown(object sender, TouchEventArgs e)
        {

            // The caption holds the state. Starting calls MainWindow_Loaded, which builds a new
            // timer with the current slider interval.
            if (String.Compare(((Button)sender).Content.ToString(), "開始") == 0)
            {
                ((Button)sender).Content = "停止";
                MainWindow_Loaded(sender, e);
            }
            else
            {
                ((Button)sender).Content = "開始";
                m_Timer.Stop();
            }
        }

        /// <summary>
        /// GetFirst overrides this from the saved settings.
        /// </summary>
        private bool GuidMode = true;


        private void btnGuid_TouchDown(object sender, TouchEventArgs e)
        {

            // The caption holds the state and names the mode the next tap switches to.
            if (String.Compare(btnGuid.Content.ToString(), "ノーマル") == 0)
            {
                btnGuid.Content = "ガイド";
                GuidMode = false;
            }
            else
            {
                btnGuid.Content = "ノーマル";
                GuidMode = true;
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {


        }

        private void cmbKeyList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // keyListOrg becomes the list's own entry object, so the next timer tick draws from
            // the newly selected set.
            keyListOrg = keyList.keyListList[cmbKeyList.SelectedIndex];
        }

        private void btnSlow_TouchDown(object sender, TouchEventArgs e)
        {
            // Adds 0.5 seconds to the tick interval; this takes effect at the next start.
            sldTime.Value = sldTime.Value + 0.5;
        }

        private void btnFast_TouchDown(object sender, TouchEventArgs e)
        {
            sldTime.Value = sldTime.Value - 0.5;
        }

        private void sldTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // lblTempo can still be null while the XAML is loading and sets the slider's initial
            // value.
            if ( !(lblTempo == null))
                tempoView();
        }
    }



}
