using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;


namespace DorlaVex
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// With ComImport on an IUnknown-based interface, each method maps to a vtable slot in
        /// declaration order. Reordering, inserting or removing a member here would make calls land
        /// on the wrong native method.
        /// </summary>
        [ComImport]
        [Guid("019F7152-E6DB-11d0-83C3-00C04FDDB82E")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IFELanguage
        {
            int Open();
            int Close();
            int GetJMorphResult(uint dwRequest, uint dwCMode, int cwchInput, [MarshalAs(UnmanagedType.LPWStr)] string pwchInput, IntPtr pfCInfo, out object ppResult);
            int GetConversionModeCaps(ref uint pdwCaps);
            int GetPhonetic([MarshalAs(UnmanagedType.BStr)] string @string, int start, int length, [MarshalAs(UnmanagedType.BStr)] out string result);
            int GetConversion([MarshalAs(UnmanagedType.BStr)] string @string, int start, int length, [MarshalAs(UnmanagedType.BStr)] out string result);
        }

        [DllImport("user32.dll")]
        private static extern void SendInput(
                int nInputs,     //INPUT構造体の数
                ref INPUT pInputs,    //INPUT構造体
                int cbsize    //INPUT構造体のサイズ
            );

        [DllImport("user32.dll")]
        private static extern int MapVirtualKey(
                int wCode,        // 仮想キー コード
                int wMapType      // 変換の種類
            );

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [StructLayoutAttribute(LayoutKind.Sequential)]
        private struct MOUSEINPUT
        {
            public int dx;
            public int dy;
            public int mouseData;
            public int dwFlags;
            public int time;
            public IntPtr dwExtraInfo;
        }
        [StructLayoutAttribute(LayoutKind.Sequential)]
        private struct KEYBDINPUT
        {
            public short wVk;
            public short wScan;
            public int dwFlags;
            public int time;
            public IntPtr dwExtraInfo;
        }
        [StructLayoutAttribute(LayoutKind.Sequential)]
        private struct HARDWAREINPUT
        {
            public int uMsg;
            public short wParamL;
            public short wParamH;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct INPUT
        {
            /// <summary>
            /// The declared field order and sizes must match the native INPUT layout, because
            /// SendInput rejects the call when cbSize differs from the native size. The union
            /// starts after the 4-byte type plus 4 bytes of padding on 64-bit. That gives 4 + 4 +
            /// 32 = 40 bytes there, and 4 + 24 = 28 bytes on 32-bit.
            /// </summary>
            public int type;     // 入力の種類(type)設定
                                 //0:マウス,1:キーボード,2:その他ハードウェア

            public INPUTUNION u;   // 種類ごとの情報(64ビットでは8バイト目から)
        }

        /// <summary>
        /// All three members overlay offset 0, so the union is as large as its largest member.
        /// MOUSEINPUT (five ints plus a pointer) is the largest, so it fixes the size even though
        /// only ki is ever filled here.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        private struct INPUTUNION
        {
            [FieldOffset(0)]
            public MOUSEINPUT mi;   // マウスの情報

            [FieldOffset(0)]
            public KEYBDINPUT ki;   // キーボードの情報

            [FieldOffset(0)]
            public HARDWAREINPUT hi;   // その他ハードウェアの情報
        }

        private const int INPUT_MOUSE = 0;
        private const int INPUT_KEYBOARD = 1;
        private const int INPUT_HARDWARE = 2;

        private const int MOUSEEVENTF_MOVE = 0x0001;
        private const int MOUSEEVENTF_ABSOLUTE = 0x8000;
        private const int MOUSEEVENTF_LEFTDOWN = 0x0002;
        private const int MOUSEEVENTF_LEFTUP = 0x0004;
        private const int MOUSEEVENTF_RIGHTDOWN = 0x0008;
        private const int MOUSEEVENTF_RIGHTUP = 0x0010;
        private const int MOUSEEVENTF_MIDDLEDOWN = 0x0020;
        private const int MOUSEEVENTF_MIDDLEUP = 0x0040;
        private const int MOUSEEVENTF_WHEEL = 0x0800;

        private const int WHEEL_DELTA = 120;


        private const int KEYEVENTF_KEYDOWN = 0x0000;   //キーを押す
        private const int KEYEVENTF_KEYUP = 0x0002;   //キーを離す
        private const int KEYEVENTF_UNICODE = 0x0004;   //unicode文字として送信
        private const int KEYEVENTF_EXTENDEDKEY = 0x0001;   //拡張コードとして送信

        private const int VK_SHIFT = 0x10;
        private const int VK_CONTROL = 0x11;
        private const int VK_SPACE = 0x20;

        /// <summary>
        /// Each flag is 0 or 1 and is used directly as one index of the 12-dimensional chord
        /// tables, so no other value may be stored here.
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
        /// This is 0 for the first stroke of a one-hand chord and 1 for the second. Two-hand mode
        /// never leaves 0.
        /// </summary>
        private int step = 0;
        private static UndoClass undo2 = new UndoClass();

        public static MainWindow mainWindow;
        private bool keyDownMode = true;
        private bool resize = false;
        private PosSizeClass posSize = new PosSizeClass();
        private PosSizeClass posSizeDefault = new PosSizeClass();
        private bool dealYesNo = false;
        private bool newload = true;

        private UndoClass undo = new UndoClass();

        private MatClass matClass = new MatClass();

        /// <summary>
        /// While true, the finger buttons edit chord cells or are being laid out instead of typing.
        /// </summary>
        private bool keyMode = false;
        ModeClass modeClass = new ModeClass();
        ModeClass modeClassFirst = new ModeClass();
        bool inputMode = true;
        PosSizeClass fstPosSize = new PosSizeClass();

        PosSizeFlyout flyout = new PosSizeFlyout();

        string stateMode = string.Empty;

        /// <summary>
        /// The order matters here. modeClassFirst captures the window size from XAML before any
        /// saved mode is applied. posSizeFirstSet then records the designer layout, which is copied
        /// into posSizeDefault before GetFirst can overwrite posSize with saved values.
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();

            stateMode = "FullScreenLandscape";
            ModeClass.ModeOrg modeOrg = modeClassFirst.Mode[0];
            modeOrg.width = this.Width;
            modeOrg.height = this.Height;
            modeOrg.opacity = this.Opacity;
            modeOrg.handMode = ModeClass.HandMode.Both;
            modeOrg.fingerMode = ModeClass.FingerMode.Six;
            modeOrg.CopyTo(modeClassFirst.ModeCurr);

            // This call is async void and is not awaited. Its button capture runs synchronously
            // before its first await, so posSize is already filled when the next line copies it.
            posSizeFirstSet();

            posSize.CopyTo(posSizeDefault);

            // This is not awaited either. Saved layout and mode are applied after the constructor
            // returns, once their reads complete.
            GetFirst();

            listSet();
        }


        /// <summary>
        /// This loads the saved button layout and mode and applies them to the controls.
        /// </summary>
        private async void GetFirst()
        {
            // The backup exists because a failed read may leave posSize partly overwritten. The
            // whole object is then replaced by the layout that was in place before the read.
            PosSizeClass posSizeBak = new PosSizeClass();
            posSize.CopyTo(posSizeBak);
            bool rtnP = await posSize.PosSizeRead(true);
            if (!rtnP)
            {
                posSize = new PosSizeClass();
                posSizeBak.CopyTo(posSize);
            }

            foreach (PosSizeClass.PosSizeBase pos in posSize.PosSize)
            {
                Button btn = btnClose;
                Thumb thmP = ThumbPosClose;
                Thumb thm = ThumbClose;
                switch (pos.name)
                {
                    case "btnClose":
                        btn = btnClose;
                        thmP = ThumbPosClose;
                        thm = ThumbClose;
                        break;
                    case "L1":
                        btn = L1;
                        thmP = ThumbPosL1;
                        thm = ThumbL1;
                        break;
                    case "L2":
                        btn = L2;
                        thmP = ThumbPosL2;
                        thm = ThumbL2;
                        break;
                    case "L3":
                        btn = L3;
                        thmP = ThumbPosL3;
                        thm = ThumbL3;
                        break;
                    case "L4":
                        btn = L4;
                        thmP = ThumbPosL4;
                        thm = ThumbL4;
                        break;
                    case "L5":
                        btn = L5;
                        thmP = ThumbPosL5;
                        thm = ThumbL5;
                        break;
                    case "L6":
                        btn = L6;
                        thmP = ThumbPosL6;
                        thm = ThumbL6;
                        break;
                    case "R1":
                        btn = R1;
                        thmP = ThumbPosR1;
                        thm = ThumbR1;
                        break;
                    case "R2":
                        btn = R2;
                        thmP = ThumbPosR2;
                        thm = ThumbR2;
                        break;
                    case "R3":
                        btn = R3;
                        thmP = ThumbPosR3;
                        thm = ThumbR3;
                        break;
                    case "R4":
                        btn = R4;
                        thmP = ThumbPosR4;
                        thm = ThumbR4;
                        break;
                    case "R5":
                        btn = R5;
                        thmP = ThumbPosR5;
                        thm = ThumbR5;
                        break;
                    case "R6":
                        btn = R6;
                        thmP = ThumbPosR6;
                        thm = ThumbR6;
                        break;
                    // Entries whose names match no control are skipped, so stale or unknown names
                    // in saved data are ignored.
                    default:
                        continue;
                }
                Canvas.SetLeft(btn, pos.posSize.posX);
                Canvas.SetTop(btn, pos.posSize.posY);
                btn.Width = pos.posSize.width;
                btn.Height = pos.posSize.height;
                Canvas.SetLeft(thmP, pos.posSize.posX);
                Canvas.SetTop(thmP, pos.posSize.posY);
                thmP.Width = pos.posSize.width;
                thmP.Height = pos.posSize.height;
                thm.Width = pos.posSize.width;
                thm.Height = pos.posSize.height;
                // This puts the 30-unit resize grip at the button's bottom-right corner. A 100 x
                // 80 button gives the margin (70, 50, 0, 0).
                thm.Margin = new Thickness(pos.posSize.width - 30, pos.posSize.height - 30, 0, 0);
            }
            await modeClass.ModeRead();
            foreach (ModeClass.ModeOrg org in modeClass.Mode)
            {
                // If no saved mode has the current state name, ModeCurr keeps its previous value.
                if (org.name == stateMode)
                {
                    modeClass.ModeCurr = org;
                    break;
                }
            }

            modeSet();
        }

        private void Btn_TouchDown(object sender, TouchEventArgs e)
        {
            if (keyMode)
            {
                return;
            }
            // Each new touch re-arms Btn_TouchUp. Only the first lift after a touch acts on the
            // chord, and later lifts of the other fingers do nothing until another touch comes
            // down.
            keyDownMode = true;

            // In right-hand-only mode the single hand enters the chord in two strokes. On step 0
            // the R buttons fill the iL flags, and after Btn_TouchUp advances to step 1 they fall
            // through to the general switch and fill the iR flags.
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
                return;
            }


            // Left-hand-only mode mirrors this. Step 0 falls through and fills iL from the L
            // buttons, and on step 1 the L buttons fill the iR flags instead.
            if (step == 1 && modeClass.ModeCurr.handMode == ModeClass.HandMode.Left)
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
                return;

            }

            switch (((Button)sender).Name)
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
        static private void test()
        {
            IFELanguage ifeLanguage = null;
            ifeLanguage = Activator.CreateInstance(Type.GetType("MainPage.mainPage")) as IFELanguage;
            ifeLanguage.Open();
            string phonetic;
            ifeLanguage.GetConversion("はなこ", 0, 3, out phonetic);
        }

        /// <summary>
        /// Keystrokes from SendInput go to the foreground window, so this window is raised and
        /// txtInput focused before every send. Any failure is swallowed, and the keys are then sent
        /// anyway.
        /// </summary>
        private void appToFront()
        {
            try
            {
                System.Diagnostics.Process nowProc = System.Diagnostics.Process.GetCurrentProcess();
                SetForegroundWindow(nowProc.MainWindowHandle);
                txtInput.Focus();
            }
            catch { }
        }

        private async void Btn_TouchUp(object sender, TouchEventArgs e)
        {
            // In key-edit mode the finger buttons do not type. A non-null Tag marks a button as
            // part of the chord being edited, and each lift toggles that mark.
            if (keyMode)
            {
                Button btn = sender as Button;
                if (btn == null)
                {
                    return;
                }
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
                int r6 = 0;
                int l6 = 0;
                int l1 = 0;
                int l2 = 0;
                int l3 = 0;
                int l4 = 0;
                int l5 = 0;
                int r1 = 0;
                int r2 = 0;
                int r3 = 0;
                int r4 = 0;
                int r5 = 0;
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

                // The index order is r6, l6, l1..l5, r1..r5, with the sixth fingers first. Every
                // read and write of inputMat and makeMat must use this same order, or chords land
                // in the wrong cell. For example, L1 with R2 alone gives
                // [0,0,1,0,0,0,0,0,1,0,0,0].
                lblOld.Text = matClass.inputMat[r6, l6, l1, l2, l3, l4, l5, r1, r2, r3, r4, r5];
                // lblOld shows the live table and txtNew the working copy, so edits stay in
                // makeMat until they are committed on set.
                txtNew.Text = matClass.makeMat[r6, l6, l1, l2, l3, l4, l5, r1, r2, r3, r4, r5];
                return;
            }


            if (keyDownMode)
            {
                // In one-hand modes the first lift only ends the first stroke. The iR flags are
                // cleared so nothing left from earlier carries into the second stroke, while the
                // iL flags keep the first stroke's half of the chord.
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

                    appToFront();
                    return;
                }

                // The chord is looked up only when it is complete: in two-hand mode on the first
                // lift, in one-hand mode after the second stroke.
                string kana = matClass.inputMat[iR6, iL6, iL1, iL2, iL3, iL4, iL5, iR1, iR2, iR3, iR4, iR5];
                if (!String.IsNullOrEmpty(kana))
                {
                    // Cells starting with "s" are commands rather than text. Everything that
                    // matches none of them is typed as a character.
                    switch (kana)
                    {
                        case "sUnDo":
                            // 90, 89, 88, 67, 86 and 65 are the virtual-key codes of the letter
                            // keys Z, Y, X, C, V and A, sent with Ctrl held.
                            keyDwnCtrl(90);
                            break;
                        case "sReDo":
                            keyDwnCtrl(89);
                            break;
                        case "sAC":
                            // Ctrl+A selects everything, and Delete (46) then removes the
                            // selection.
                            keyDwnCtrl(65);
                            keyDwn(46);
                            break;
                        case "sX":
                            keyDwnCtrl(88);
                            break;
                        case "sC":
                            keyDwnCtrl(67);
                            break;
                        case "sV":
                            keyDwnCtrl(86);
                            break;
                        case "sA":
                            keyDwnCtrl(65);
                            break;

                        case "s ":
                            // The flag is set only while kana input is on, so a space in that mode
                            // is recorded as a conversion request rather than plain spacing.
                            if (undo.kanaMode == true)
                            {
                                undo.kanaHenkan = true;
                            }
                            keyDwn(VK_SPACE);
                            break;

                        case "s←1":
                            // 37 and 39 are the Left and Right arrow virtual keys. The "10"
                            // variants send ten separate presses.
                            keyDwn(37);
                            break;
                        case "s←10":
                            for (int i = 0; i < 10; i++)
                            {
                                keyDwn(37);
                            }
                            break;
                        case "s→1":
                            keyDwn(39);
                            break;
                        case "s→10":
                            for (int i = 0; i < 10; i++)
                            {
                                keyDwn(39);
                            }
                            break;
                        case "s→s1":
                            keyDwnShift(39);
                            break;
                        case "s←s1":
                            keyDwnShift(37);
                            break;
                        case "sR":
                            // 13 is Enter, 46 is Delete and 8 is Backspace.
                            keyDwn(13);
                            break;
                        case "sD":
                            keyDwn(46);
                            break;
                        case "sB":
                            keyDwn(8);
                            break;
                        case "sK":
                            // 28 and 25 are the Convert and Kanji virtual keys. The label and
                            // kanaMode follow the key sent, not the IME's actual state.
                            keyDwn(28);
                            undo.kanaMode = true;
                            lblMode.Text = "あ";
                            break;
                        case "sE":
                            keyDwn(25);
                            undo.kanaMode = false;
                            lblMode.Text = "A";
                            break;
                        default:
                            if (!String.IsNullOrEmpty(kana))
                            {
                                // Only the first UTF-16 unit of the cell is sent, so any further
                                // characters in a text cell are never typed.
                                keyDwnStr((short)kana[0]);
                            }
                            break;
                    }
                }
                else
                {
                    // An empty cell returns without resetting the flags, step or keyDownMode. The
                    // touched buttons stay held, and further touches add to the same chord until
                    // it hits a non-empty cell.
                    return;
                }
            }

            // This point is reached only after a chord was handled, so it ends the stroke. All
            // flags and the step go back to zero, and the next lift is ignored until a new touch.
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

        private void sReturn()
        {
            appToFront();

            INPUT[] input = new INPUT[1];
            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));
        }

        /// <summary>
        /// With KEYEVENTF_UNICODE, wVk stays 0 and the character code travels in wScan. Casting to
        /// short keeps the same 16 bits, even for characters above 0x7FFF.
        /// </summary>
        private void keyDwnStr2(short key)
        {
            INPUT[] input = new INPUT[1];

            input[0].type = INPUT_KEYBOARD;  //INPUT_KEYBOARDに設
            input[0].u.ki.wScan = key; //スキャンコードを設
            input[0].u.ki.dwFlags = KEYEVENTF_UNICODE;  //ユニコード文字送
            input[0].u.ki.dwExtraInfo = IntPtr.Zero;  //追加情
            input[0].u.ki.time = 0;         //タイムスタンプ
            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));
        }
        /// <summary>
        /// This is the same as keyDwnStr2 except that the window is brought to the front first.
        /// </summary>
        private void keyDwnStr(short key)
        {
            appToFront();
            INPUT[] input = new INPUT[1];

            input[0].type = INPUT_KEYBOARD;  //INPUT_KEYBOARDに設
            input[0].u.ki.wScan = key; //スキャンコードを設
            input[0].u.ki.dwFlags = KEYEVENTF_UNICODE;  //ユニコード文字送
            input[0].u.ki.dwExtraInfo = IntPtr.Zero;  //追加情
            input[0].u.ki.time = 0;         //タイムスタンプ
            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));

        }


        private void keyDwn(short key)
        {
            appToFront();
            INPUT[] input = new INPUT[1];

            input[0].type = INPUT_KEYBOARD;  //INPUT_KEYBOARDに設
            // wScan is filled through MapVirtualKey type 0, which maps a virtual-key code to a
            // scan code.
            input[0].u.ki.wVk = key;   //仮想キーコードを設
            input[0].u.ki.wScan = (short)MapVirtualKey(input[0].u.ki.wVk, 0);

            input[0].u.ki.dwFlags = KEYEVENTF_EXTENDEDKEY;  //Keyを押す
            input[0].u.ki.dwExtraInfo = IntPtr.Zero;  //追加情報
            input[0].u.ki.time = 0;         //タイムスタンプ

            // The same struct is reused for the release, and only dwFlags changes. That keeps down
            // and up paired on the same key.
            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));

            input[0].u.ki.dwFlags = KEYEVENTF_KEYUP | KEYEVENTF_EXTENDEDKEY;  //Keyを離す
            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));
        }

        /// <summary>
        /// The order is Ctrl down, key down, key up, Ctrl up. The key must be pressed and released
        /// while Ctrl is held, or it arrives without the modifier.
        /// </summary>
        private void keyDwnCtrl(short key)
        {
            appToFront();
            INPUT[] input = new INPUT[1];

            input[0].type = INPUT_KEYBOARD;  //INPUT_KEYBOARDに設
            input[0].u.ki.wVk = VK_CONTROL;   //仮想キーコードを設
            input[0].u.ki.wScan = (short)MapVirtualKey(input[0].u.ki.wVk, 0);

            input[0].u.ki.dwFlags = KEYEVENTF_EXTENDEDKEY;  //Keyを押す
            input[0].u.ki.dwExtraInfo = IntPtr.Zero;  //追加情報
            input[0].u.ki.time = 0;         //タイムスタンプ

            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));

            input[0].type = INPUT_KEYBOARD;  //INPUT_KEYBOARDに設
            input[0].u.ki.wVk = key;   //仮想キーコードを設
            input[0].u.ki.wScan = (short)MapVirtualKey(input[0].u.ki.wVk, 0);

            input[0].u.ki.dwFlags = KEYEVENTF_KEYDOWN;  //Keyを押す
            input[0].u.ki.dwExtraInfo = IntPtr.Zero;  //追加情報
            input[0].u.ki.time = 0;         //タイムスタンプ

            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));

            input[0].u.ki.dwFlags = KEYEVENTF_KEYUP;  //Keyを離す
            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));

            input[0].type = INPUT_KEYBOARD;  //INPUT_KEYBOARDに設
            input[0].u.ki.wVk = VK_CONTROL;   //仮想キーコードを設
            input[0].u.ki.wScan = (short)MapVirtualKey(input[0].u.ki.wVk, 0);

            input[0].u.ki.dwFlags = KEYEVENTF_KEYUP | KEYEVENTF_EXTENDEDKEY;  //Keyを離す
            input[0].u.ki.dwExtraInfo = IntPtr.Zero;  //追加情報
            input[0].u.ki.time = 0;         //タイムスタンプ

            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));

        }

        /// <summary>
        /// This follows the same order as keyDwnCtrl with Shift in place of Ctrl, so the arrow key
        /// extends a selection.
        /// </summary>
        private void keyDwnShift(short key)
        {
            appToFront();

            INPUT[] input = new INPUT[1];

            input[0].type = INPUT_KEYBOARD;  //INPUT_KEYBOARDに設
            input[0].u.ki.wVk = VK_SHIFT;   //仮想キーコードを設
            input[0].u.ki.wScan = (short)MapVirtualKey(input[0].u.ki.wVk, 0);

            input[0].u.ki.dwFlags = KEYEVENTF_EXTENDEDKEY;  //Keyを押す
            input[0].u.ki.dwExtraInfo = IntPtr.Zero;  //追加情報
            input[0].u.ki.time = 0;         //タイムスタンプ

            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));

            input[0].type = INPUT_KEYBOARD;  //INPUT_KEYBOARDに設
            input[0].u.ki.wVk = key;   //仮想キーコードを設
            input[0].u.ki.wScan = (short)MapVirtualKey(input[0].u.ki.wVk, 0);

            input[0].u.ki.dwFlags = KEYEVENTF_KEYDOWN;  //Keyを押す
            input[0].u.ki.dwExtraInfo = IntPtr.Zero;  //追加情報
            input[0].u.ki.time = 0;         //タイムスタンプ

            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));

            input[0].u.ki.dwFlags = KEYEVENTF_KEYUP;  //Keyを離す
            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));

            input[0].type = INPUT_KEYBOARD;  //INPUT_KEYBOARDに設
            input[0].u.ki.wVk = VK_SHIFT;   //仮想キーコードを設
            input[0].u.ki.wScan = (short)MapVirtualKey(input[0].u.ki.wVk, 0);

            input[0].u.ki.dwFlags = KEYEVENTF_KEYUP | KEYEVENTF_EXTENDEDKEY;  //Keyを離す
            input[0].u.ki.dwExtraInfo = IntPtr.Zero;  //追加情報
            input[0].u.ki.time = 0;         //タイムスタンプ

            SendInput(1, ref input[0], Marshal.SizeOf(input[0]));

        }

        /// <summary>
        /// This applies ModeCurr to the window: which hand panels and sixth-finger buttons are
        /// shown, the radio buttons, the size, the opacity and the resize grip.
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
            this.Width = modeClass.ModeCurr.width;
            this.Height = modeClass.ModeCurr.height;
            this.Opacity = modeClass.ModeCurr.opacity;
            // The slider works in percent while Opacity runs from 0 to 1, so an opacity of 0.8
            // shows as 80.
            sldOpacity.Value = modeClass.ModeCurr.opacity * 100;
            ThumbPos.Width = modeClass.ModeCurr.width;
            ThumbPos.Height = modeClass.ModeCurr.height;
            // This keeps the size grip flush with the window's bottom-right corner, whatever the
            // window size.
            ThumbSize.Margin = new Thickness(
                            modeClass.ModeCurr.width - ThumbSize.Width, modeClass.ModeCurr.height - ThumbSize.Height, 0, 0);


        }

        private void posSizeFirst(Button btn)
        {
            posSize.first(
                    btn.Name,
                    Canvas.GetLeft(btn),
                    Canvas.GetTop(btn),
                    btn.Width,
                    btn.Height
                );

        }

        /// <summary>
        /// This records the buttons' current canvas positions and sizes as the layout, then reloads
        /// the chord table and resets the flags. It is also used to capture a layout edited by
        /// dragging.
        /// </summary>
        private async void posSizeFirstSet()
        {
            posSize.PosSize.Clear();
            posSizeFirst(btnClose);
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

            await matClass.MatRead(true);

            // The static reference is set only after the table read completes.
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

        private void InputBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The flags are cleared only on the first focus after loading, so later focus changes
            // do not drop a chord in progress.
            if (newload)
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

        /// <summary>
        /// This restores the layout captured at startup from the XAML positions, not the saved one.
        /// </summary>
        private void sizeChangeDefault()
        {
            posSizeDefault.CopyTo(posSize);

            foreach (PosSizeClass.PosSizeBase basex in posSize.PosSize)
            {
                Button btn = btnClose;
                Thumb thmP = ThumbPosClose;
                Thumb thm = ThumbClose;

                switch (basex.name)
                {
                    case "btnClose":
                        btn = btnClose;
                        thmP = ThumbPosClose;
                        thm = ThumbClose;
                        break;
                    case "L1":
                        btn = L1;
                        thmP = ThumbPosL1;
                        thm = ThumbL1;
                        break;
                    case "L2":
                        btn = L2;
                        thmP = ThumbPosL2;
                        thm = ThumbL2;
                        break;
                    case "L3":
                        btn = L3;
                        thmP = ThumbPosL3;
                        thm = ThumbL3;
                        break;
                    case "L4":
                        btn = L4;
                        thmP = ThumbPosL4;
                        thm = ThumbL4;
                        break;
                    case "L5":
                        btn = L5;
                        thmP = ThumbPosL5;
                        thm = ThumbL5;
                        break;
                    case "L6":
                        btn = L6;
                        thmP = ThumbPosL6;
                        thm = ThumbL6;
                        break;
                    case "R1":
                        btn = R1;
                        thmP = ThumbPosR1;
                        thm = ThumbR1;
                        break;
                    case "R2":
                        btn = R2;
                        thmP = ThumbPosR2;
                        thm = ThumbR2;
                        break;
                    case "R3":
                        btn = R3;
                        thmP = ThumbPosR3;
                        thm = ThumbR3;
                        break;
                    case "R4":
                        btn = R4;
                        thmP = ThumbPosR4;
                        thm = ThumbR4;
                        break;
                    case "R5":
                        btn = R5;
                        thmP = ThumbPosR5;
                        thm = ThumbR5;
                        break;
                    case "R6":
                        btn = R6;
                        thmP = ThumbPosR6;
                        thm = ThumbR6;
                        break;
                    default:
                        continue;
                }
                Canvas.SetLeft(btn, basex.posSize.posX);
                Canvas.SetTop(btn, basex.posSize.posY);
                btn.Width = basex.posSize.width;
                btn.Height = basex.posSize.height;
                Canvas.SetLeft(thmP, basex.posSize.posX);
                Canvas.SetTop(thmP, basex.posSize.posY);
                thmP.Width = basex.posSize.width;
                thmP.Height = basex.posSize.height;
                thm.Width = basex.posSize.width;
                thm.Height = basex.posSize.height;
                thm.Margin = new Thickness(basex.posSize.width - 30, basex.posSize.height - 30, 0, 0);
            }

        }

        /// <summary>
        /// def is passed straight to PosSizeRead. On failure the previous layout is restored from
        /// the backup, as in GetFirst.
        /// </summary>
        private async Task sizeChangeLoad(bool def)
        {
            PosSizeClass posSizeBak = new PosSizeClass();
            posSize.CopyTo(posSizeBak);
            string stateAcc = stateMode;
            bool rtnP = await posSize.PosSizeRead(def);
            if (!rtnP)
            {
                posSize = new PosSizeClass();
                posSizeBak.CopyTo(posSize);
            }
            // The loop runs with the state name from before the read, and the value seen after the
            // read is put back only afterwards.
            string stateRead = stateMode;
            stateMode = stateAcc;
            foreach (PosSizeClass.PosSizeBase basex in posSize.PosSize)
            {
                Button btn = btnClose;
                switch (basex.name)
                {
                    case "btnClose":
                        btn = btnClose;
                        break;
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
                Canvas.SetLeft(btn, basex.posSize.posX);
                Canvas.SetTop(btn, basex.posSize.posY);
                btn.Width = basex.posSize.width;
                btn.Height = basex.posSize.height;
                // The thumb names are derived from the entry name: "L1" gives ThumbPosL1 and
                // ThumbL1. Every name that reaches this point must have both thumbs in the XAML.
                Thumb thmP = (Thumb)FindName("ThumbPos" + basex.name.Replace("btn", ""));    //btnClose → ThumbPosClose
                Thumb thm = (Thumb)FindName("Thumb" + basex.name.Replace("btn", ""));
                Canvas.SetLeft(thmP, basex.posSize.posX);
                Canvas.SetTop(thmP, basex.posSize.posY);
                thmP.Width = basex.posSize.width;
                thmP.Height = basex.posSize.height;
                Canvas.SetLeft(thm, basex.posSize.posX);
                Canvas.SetTop(thm, basex.posSize.posY);
                thm.Margin = new Thickness(basex.posSize.width - 30, basex.posSize.height - 30, 0, 0);
            }
            stateMode = stateRead;

        }

        private void btnDefault_Tapped(object sender, TouchEventArgs e)
        {
            sizeChangeDefault();
        }

        private async void btnOpen_Tapped(object sender, TouchEventArgs e)
        {
            await sizeChangeLoad(false);
        }

        private PosSizeClass.PosSizeBase posSizeSetEvery(Button btn)
        {
            PosSizeClass.PosSizeBase pos = new PosSizeClass.PosSizeBase();
            pos.name = btn.Name;
            pos.posSize.posX = Canvas.GetLeft(btn);
            pos.posSize.posY = Canvas.GetTop(btn);
            pos.posSize.width = btn.Width;
            pos.posSize.height = btn.Height;
            return pos;
        }

        /// <summary>
        /// The entries are rebuilt in the same order as posSizeFirstSet: btnClose, L1..L6, then
        /// R1..R6.
        /// </summary>
        private void posSizeSet()
        {
            posSize.PosSize.Clear();
            PosSizeClass.PosSizeBase pos = posSizeSetEvery(btnClose);
            posSize.PosSize.Add(pos);
            pos = posSizeSetEvery(L1);
            posSize.PosSize.Add(pos);
            pos = posSizeSetEvery(L2);
            posSize.PosSize.Add(pos);
            pos = posSizeSetEvery(L3);
            posSize.PosSize.Add(pos);
            pos = posSizeSetEvery(L4);
            posSize.PosSize.Add(pos);
            pos = posSizeSetEvery(L5);
            posSize.PosSize.Add(pos);
            pos = posSizeSetEvery(L6);
            posSize.PosSize.Add(pos);
            pos = posSizeSetEvery(R1);
            posSize.PosSize.Add(pos);
            pos = posSizeSetEvery(R2);
            posSize.PosSize.Add(pos);
            pos = posSizeSetEvery(R3);
            posSize.PosSize.Add(pos);
            pos = posSizeSetEvery(R4);
            posSize.PosSize.Add(pos);
            pos = posSizeSetEvery(R5);
            posSize.PosSize.Add(pos);
            pos = posSizeSetEvery(R6);
            posSize.PosSize.Add(pos);
        }


        public List<pro> list = new List<pro>();
        public class pro
        {
            public int pID;
            public string name;
        }
        /// <summary>
        /// Processes are ordered by name using string.CompareTo, which is culture-sensitive rather
        /// than ordinal.
        /// </summary>
        public class ProcComparator : IComparer<System.Diagnostics.Process>
        {
            public int Compare(System.Diagnostics.Process p, System.Diagnostics.Process q)
            {
                return p.ProcessName.CompareTo(q.ProcessName);
            }
        }

        private async void btnSave_Tapped(object sender, TouchEventArgs e)
        {
            posSizeSet();

            await posSize.PosSizeWrite(false);
        }

        /// <summary>
        /// Flags are reset on release only while the layout is being edited and key editing is off,
        /// so no chord can build up from touches meant for dragging.
        /// </summary>
        private void Btn_Release(object sender, RoutedEventArgs e)
        {
            if (!inputMode)
            {
                if (!keyMode)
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
        }

        private void rdbHand_Tapped(object sender, TouchEventArgs e)
        {
            // Only ModeCurr in memory changes here. It is written out only when the layout is
            // registered.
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
            btnMode.Visibility = Visibility.Visible;
            btnKey.Visibility = Visibility.Visible;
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

            // ModeWrite runs before the flags are cleared, so the flags stay as they were until
            // the write completes.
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
            btnMode.Visibility = Visibility.Visible;
            btnKey.Visibility = Visibility.Visible;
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

            // Re-reading the saved modes discards any unsaved hand, finger or size changes.
            await modeClass.ModeRead();
            foreach (ModeClass.ModeOrg org in modeClass.Mode)
            {
                if (org.name == stateMode)
                {
                    modeClass.ModeCurr = org;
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

        /// <summary>
        /// Edits go to makeMat only. inputMat, which typing uses, stays unchanged until the edit is
        /// set.
        /// </summary>
        private void btnKey_Tapped(object sender, TouchEventArgs e)
        {
            keyMode = true;
            matClass.MatCopyTo(matClass.makeMat);
            cvsInput.Visibility = Visibility.Collapsed;
            cvsKey.Visibility = Visibility.Visible;

        }
        /// <summary>
        /// The cell is picked from the Tags at the moment focus leaves. The text is stored under
        /// whatever chord is selected then.
        /// </summary>
        private void txtNew_LostFocus(object sender, RoutedEventArgs e)
        {
            int r6 = 0;
            int l6 = 0;
            int l1 = 0;
            int l2 = 0;
            int l3 = 0;
            int l4 = 0;
            int l5 = 0;
            int r1 = 0;
            int r2 = 0;
            int r3 = 0;
            int r4 = 0;
            int r5 = 0;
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
        /// <summary>
        /// Only tagged buttons are touched. The background is reset to the light grey used for
        /// unselected buttons.
        /// </summary>
        private void btnKeyClear(Button btn)
        {
            if (btn.Tag != null)
            {
                btn.Tag = null;
                btn.Background = new SolidColorBrush(Color.FromArgb(255, 221, 221, 221));
            }
        }

        /// <summary>
        /// The order is commit, then write. makeMat is copied into the live table before MatWrite
        /// so the saved file matches what is typed with next.
        /// </summary>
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

            await modeClass.ModeRead();
            foreach (ModeClass.ModeOrg org in modeClass.Mode)
            {
                if (org.name == stateMode)
                {
                    modeClass.ModeCurr = org;
                    break;
                }
            }
            modeSet();

        }

        /// <summary>
        /// makeMat is not copied back, so every edit since entering key mode is dropped.
        /// </summary>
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
            foreach (ModeClass.ModeOrg org in modeClass.Mode)
            {
                if (org.name == stateMode)
                {
                    modeClass.ModeCurr = org;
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
        /// keyMode is set so touches on the finger buttons while dragging neither type nor toggle.
        /// fstPosSize keeps a snapshot of the layout as it was when editing started.
        /// </summary>
        private void btnMode_TouchUp(object sender, TouchEventArgs e)
        {
            if (inputMode)
            {

                keyMode = true;

                ThumbPosClose.Visibility = Visibility.Visible;
                ThumbClose.Visibility = Visibility.Visible;
                ThumbPosR1.Visibility = Visibility.Visible;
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
                btnMode.Visibility = Visibility.Collapsed;
                btnKey.Visibility = Visibility.Collapsed;
                inputMode = false;
                cvsBtn.Visibility = Visibility.Visible;
                cvsBtn.Background = new SolidColorBrush(Colors.DarkBlue);
                cvsInput.Visibility = Visibility.Collapsed;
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
            foreach (pro proX in list)
            {
            }
        }
        /// <summary>
        /// Only processes with a non-empty main window title are listed. Each entry keeps the id
        /// and a "name - title" label.
        /// </summary>
        private void ProcessTable()
        {
            System.Diagnostics.Process[] ps = System.Diagnostics.Process.GetProcesses();
            Array.Sort(ps, new ProcComparator());
            list = new List<pro>();
            foreach (System.Diagnostics.Process p in ps)
                if (p.MainWindowTitle.Length != 0)
                {
                    pro prx = new pro();
                    prx.pID = p.Id;
                    prx.name = p.ProcessName + " - " + p.MainWindowTitle;
                    list.Add(prx);
                }
        }


        private void InputBox_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// The startup mode is restored first: both hands, six fingers and the XAML size. That way
        /// all twelve buttons are visible while editing chords.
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
            btnMode.Visibility = Visibility.Visible;
            btnKey.Visibility = Visibility.Visible;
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

            // The saved layout is reloaded so dragged positions are discarded before the thumbs
            // are collapsed.
            await sizeChangeLoad(true);

            await modeClass.ModeRead();
            foreach (ModeClass.ModeOrg org in modeClass.Mode)
            {
                if (org.name == stateMode)
                {
                    modeClass.ModeCurr = org;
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

            ThumbPosClose.Visibility = Visibility.Collapsed;
            ThumbClose.Visibility = Visibility.Collapsed;
            ThumbPosR1.Visibility = Visibility.Collapsed;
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

        private async void btnRegist_TouchDown(object sender, TouchEventArgs e)
        {
            btnMode.Visibility = Visibility.Visible;
            btnKey.Visibility = Visibility.Visible;
            inputMode = true;
            cvsBtn.Visibility = Visibility.Hidden;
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

            // Because this call is async void, only its synchronous part, the capture of the
            // current button positions, is certain to be done before PosSizeWrite. Its table read
            // continues on its own.
            posSizeFirstSet();

            await posSize.PosSizeWrite(true);
            // The current window size and opacity are folded into ModeCurr and then copied into
            // the Mode entry named by stateMode, since ModeWrite persists that list.
            modeClass.ModeCurr.width = this.Width;
            modeClass.ModeCurr.height = this.Height;
            modeClass.ModeCurr.opacity = this.Opacity;

            foreach (ModeClass.ModeOrg org in modeClass.Mode)
            {
                if (org.name == stateMode)
                {
                    modeClass.ModeCurr.CopyTo(org);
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

            ThumbPosClose.Visibility = Visibility.Hidden;
            ThumbClose.Visibility = Visibility.Hidden;
            ThumbPosR1.Visibility = Visibility.Hidden;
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

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {

        }

        private void onDragStarted(object sender, DragStartedEventArgs e)
        {
            Cursor = Cursors.Hand;

        }

        /// <summary>
        /// The sender must be ThumbRhand or ThumbLhand. Any other thumb leaves cvs null.
        /// </summary>
        private void onDragDelta(object sender, DragDeltaEventArgs e)
        {
            Canvas cvs = null;
            switch (((Thumb)sender).Name)
            {
                case ("ThumbRhand"):
                    cvs = Rhand;
                    break;
                case ("ThumbLhand"):
                    cvs = Lhand;
                    break;

            }
            double y = cvs.Height + e.VerticalChange;
            double x = cvs.Width + e.HorizontalChange;
            // A change that would make either side negative is ignored entirely, not clamped.
            if (x >= 0 && y >= 0)
            {
                cvs.Width = x;
                cvs.Height = y;
            }

        }

        private void onDragCompleted(object sender, DragCompletedEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        private void onDragStartedF(object sender, DragStartedEventArgs e)
        {
            Cursor = Cursors.Hand;

        }

        private void onDragDeltaF(object sender, DragDeltaEventArgs e)
        {
            // For an unmatched thumb name, these throwaway controls absorb the change, so no real
            // button is resized.
            Button btn = new Button();
            Thumb thmP = new Thumb();
            switch (((Thumb)sender).Name)
            {
                case ("ThumbClose"):
                    btn = btnClose;
                    thmP = ThumbPosClose;
                    break;
                case ("ThumbR1"):
                    btn = R1;
                    thmP = ThumbPosR1;
                    break;
                case ("ThumbR2"):
                    btn = R2;
                    thmP = ThumbPosR2;
                    break;
                case ("ThumbR3"):
                    btn = R3;
                    thmP = ThumbPosR3;
                    break;
                case ("ThumbR4"):
                    btn = R4;
                    thmP = ThumbPosR4;
                    break;
                case ("ThumbR5"):
                    btn = R5;
                    thmP = ThumbPosR5;
                    break;
                case ("ThumbR6"):
                    btn = R6;
                    thmP = ThumbPosR6;
                    break;
                case ("ThumbL1"):
                    btn = L1;
                    thmP = ThumbPosL1;
                    break;
                case ("ThumbL2"):
                    btn = L2;
                    thmP = ThumbPosL2;
                    break;
                case ("ThumbL3"):
                    btn = L3;
                    thmP = ThumbPosL3;
                    break;
                case ("ThumbL4"):
                    btn = L4;
                    thmP = ThumbPosL4;
                    break;
                case ("ThumbL5"):
                    btn = L5;
                    thmP = ThumbPosL5;
                    break;
                case ("ThumbL6"):
                    btn = L6;
                    thmP = ThumbPosL6;
                    break;


            }
            double y = btn.Height + e.VerticalChange;
            double x = btn.Width + e.HorizontalChange;
            if (x >= 0 && y >= 0)
            {
                ((Thumb)sender).Margin = new Thickness(x - 30, y - 30, 0, 0);
                btn.Width = x;
                btn.Height = y;
                thmP.Width = x;
                thmP.Height = y;
            }
        }

        private void onDragCompletedF(object sender, DragCompletedEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        private void onDragStartedPos(object sender, DragStartedEventArgs e)
        {
            Cursor = Cursors.Hand;

        }

        /// <summary>
        /// Buttons move together with their own position thumb so the two stay aligned. The hand
        /// panels move alone.
        /// </summary>
        private void onDragDeltaPos(object sender, DragDeltaEventArgs e)
        {
            Canvas cvs = null;
            Button btn = null;
            switch (((Thumb)sender).Name)
            {
                case ("ThumbPosRhand"):
                    cvs = Rhand;
                    break;
                case ("ThumbPosLhand"):
                    cvs = Lhand;
                    break;
                case ("ThumbPosClose"):
                    btn = btnClose;
                    break;
                case ("ThumbPosR1"):
                    btn = R1;
                    break;
                case ("ThumbPosR2"):
                    btn = R2;
                    break;
                case ("ThumbPosR3"):
                    btn = R3;
                    break;
                case ("ThumbPosR4"):
                    btn = R4;
                    break;
                case ("ThumbPosR5"):
                    btn = R5;
                    break;
                case ("ThumbPosR6"):
                    btn = R6;
                    break;
                case ("ThumbPosL1"):
                    btn = L1;
                    break;
                case ("ThumbPosL2"):
                    btn = L2;
                    break;
                case ("ThumbPosL3"):
                    btn = L3;
                    break;
                case ("ThumbPosL4"):
                    btn = L4;
                    break;
                case ("ThumbPosL5"):
                    btn = L5;
                    break;
                case ("ThumbPosL6"):
                    btn = L6;
                    break;

            }
            if (btn == null)
            {
                double y = Canvas.GetTop(cvs) + e.VerticalChange;
                double x = Canvas.GetLeft(cvs) + e.HorizontalChange;
                Canvas.SetLeft(cvs, x);
                Canvas.SetTop(cvs, y);
            }
            else
            {
                double y = Canvas.GetTop(btn) + e.VerticalChange;
                double x = Canvas.GetLeft(btn) + e.HorizontalChange;
                Canvas.SetLeft(btn, x);
                Canvas.SetTop(btn, y);
                Canvas.SetLeft((Thumb)sender, Canvas.GetLeft((Thumb)sender) + e.HorizontalChange);
                Canvas.SetTop((Thumb)sender, Canvas.GetTop((Thumb)sender) + e.VerticalChange);
            }
        }

        private void onDragCompletedPos(object sender, DragCompletedEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        private void onDragStartedP(object sender, DragStartedEventArgs e)
        {
            Cursor = Cursors.Hand;

        }

        private void onDragDeltaP(object sender, DragDeltaEventArgs e)
        {
            double y = this.Top + e.VerticalChange;
            double x = this.Left + e.HorizontalChange;
            // If either coordinate would go negative, the window does not move on either axis.
            if (x >= 0 && y >= 0)
            {
                this.Left = x;
                this.Top = y;
            }

        }

        private void onDragCompletedP(object sender, DragCompletedEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        private void Main_Closed(object sender, EventArgs e)
        {

        }


        private void btnDefault_TouchUp(object sender, TouchEventArgs e)
        {
            sizeChangeDefault();
        }

        private void onDragStartedS(object sender, DragStartedEventArgs e)
        {
            Cursor = Cursors.Hand;
        }

        private void onDragCompletedS(object sender, DragCompletedEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        private void onDragDeltaS(object sender, DragDeltaEventArgs e)
        {
            double y = Main.Height + e.VerticalChange;
            double x = Main.Width + e.HorizontalChange;
            if (x >= 0 && y >= 0)
            {
                Main.Width = x;
                Main.Height = y;

                ThumbPos.Width = x;
                ThumbPos.Height = y;
                // This keeps the size grip at the bottom-right as the element named Main is
                // resized.
                ThumbSize.Margin = new Thickness(x - ThumbSize.Width, y - ThumbSize.Height, 0, 0);
            }
        }

        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Slider sld = (Slider)sender;
            // The slider runs from 0 to 100, so a value of 45 sets an opacity of 0.45.
            this.Opacity = sld.Value / 100;
        }

        private void btnSet_TouchDown(object sender, TouchEventArgs e)
        {
            listSet();
        }

        private void btnClose_TouchDown(object sender, TouchEventArgs e)
        {
            Close();
        }
    }
}
