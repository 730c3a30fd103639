using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MacroUI
{
    /// <summary>
    /// MacroUI.xaml 的交互逻辑
    /// </summary>
    public partial class MacroUI : UserControl
    {
        public ObservableCollection<MacroData> MacroDataList;
        private MacroHook MyMacroHook;
        public int MaxCount = 512;
        private DateTime MarkTime;
        private int Delaytime;
        private StackPanel macroItemSP;
        private List<int> DataKey = new List<int>();

        public int TimeType;
        private bool StartCalc;

        private TextBlock label;
        private StackPanel stackPanel;
        private TextBox textBox;
        private TextBox txtConpy;

        [DllImport("Kernel32.dll", EntryPoint = "GetSystemTime")]
        public static extern void GetSystemTime(ref MacroAPI.SYSTEMTIME sysTime);

        public MacroUI()
        {
            InitializeComponent();
            this.lb_Manger.Text = Internationalization.FindString("Utility.Macro.MacroManager");
            this.lb_Action.Text = Internationalization.FindString("Utility.Macro.Action");
            this.lb_MacroRunType.Text = Internationalization.FindString("Utility.Macro.ExecutionMode");
            this.ck1.Content = (object)Internationalization.FindString("Utility.Macro.UnilStopExecut");
            this.ck2.Content = (object)Internationalization.FindString("Utility.Macro.UnilStopExecutAgain");
            this.ckRunCoun.Content = (object)Internationalization.FindString("Utility.Macro.ExecutCount");
            this.lb_Span.Text = Internationalization.FindString("Utility.Macro.Span");
            this.ckCalc.Content = (object)Internationalization.FindString("Utility.Macro.RealTime");
            this.ckNoCalc.Content = (object)Internationalization.FindString("Utility.Macro.NoDelay");
            this.ckDelay.Content = (object)Internationalization.FindString("Utility.Macro.FixedDelay");
            this.btnStartMacro.Content = (object)Internationalization.FindString("Utility.Macro.Start");
            this.MyMacroHook = new MacroHook();
            MacroHelp.ConvertXMLToDataSet();
            this.btnAddMacro.Click += (RoutedEventHandler)((s, e) =>
            {
                for (int index = 1; index <= 100; ++index)
                {
                    string name = Internationalization.FindString("Utility.Main.Macro") + " " + index.ToString();
                    if (!((IEnumerable<MacroData>)this.MacroDataList).ToList<MacroData>().Exists((Predicate<MacroData>)(v => v.Name == name)))
                    {
                        MacroData macroData1 = new MacroData();
                        macroData1.ID = this.GetMacroID();
                        macroData1.Name = name;
                        macroData1.Edit = Visibility.Hidden;
                        MacroData macroData2 = macroData1;
                        macroData2.MacroID = macroData2.ID.ToString();
                        MacroAPI.MACRO_DATA_EX macroDataEx = new MacroAPI.MACRO_DATA_EX();
                        macroDataEx.Head.dwVersion = (uint)256;
                        macroDataEx.Head.szMacroID = this.SettingMacroData(macroData2.ID.ToString(), 128);
                        macroDataEx.MacroData.Head.chName = this.ConventName(macroData2.Name, 32);
                        macroDataEx.MacroData.Head.wSize = (ushort)Marshal.SizeOf((object)macroDataEx.MacroData.Head);
                        macroDataEx.MacroData.Data.cbFlag = (byte)1;
                        MacroUI.GetSystemTime(ref macroDataEx.Head.stCreate);
                        if (!MacroAPI.MacroApi_Add((StringBuilder)null, macroDataEx))
                            break;
                        this.MacroDataList.Add(macroData2);
                        this.lb_MacroDataList.SelectedItem = (object)macroData2;
                        break;
                    }
                }
            });
            this.btnMacroExport.Click += (RoutedEventHandler)((s, e) =>
            {
                if (this.lb_MacroDataList.SelectedItem == null || !(this.lb_MacroDataList.SelectedItem is MacroData selectedItem))
                    return;
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.FileName = selectedItem.Name;
                saveFileDialog.Filter = "dat files (*.dat)|*.dat";
                saveFileDialog.Title = Internationalization.FindString("Utility.Macro.Export toFile");
                if (!saveFileDialog.ShowDialog().GetValueOrDefault())
                    return;
                string fileName = saveFileDialog.FileName;
                int count = MacroAPI.MacroApi_GetCount((StringBuilder)null);
                for (int Index = 0; Index < count; ++Index)
                {
                    MacroAPI.MACRO_DATA_EX info = new MacroAPI.MACRO_DATA_EX();
                    MacroAPI.MacroApi_Get1((StringBuilder)null, Index, ref info);
                    string name = MacroHelp.GetStrID(info.MacroData.Head.chName);
                    string macroId = MacroHelp.GetStrID(info.Head.szMacroID);
                    if (name == selectedItem.Name && macroId == selectedItem.MacroID)
                    {
                        MacroAPI.MacroApi_Export1(info, new StringBuilder(fileName));
                        break;
                    }
                }
            });
            this.btnMacroImport.Click += (RoutedEventHandler)((s, e) =>
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.DefaultExt = ".dat";
                openFileDialog.Filter = "dat files(.dat)|*.dat";
                openFileDialog.Title = Internationalization.FindString("Utility.Macro.ImportFile");
                if (!openFileDialog.ShowDialog().GetValueOrDefault())
                    return;
                try
                {
                    MacroAPI.MACRO_DATA_EX data = new MacroAPI.MACRO_DATA_EX();
                    string macroName = System.IO.Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                    if (MacroAPI.MacroApi_Import(new StringBuilder(openFileDialog.FileName), data))
                    {
                        Thread.Sleep(100);
                        this.Init();
                        this.lb_MacroDataList.SelectedIndex = ((IEnumerable<MacroData>)this.MacroDataList).ToList<MacroData>().FindIndex((Predicate<MacroData>)(v => v.Name == macroName));
                    }
                    else
                    {
                        new DeviceUI.Control.MsgBox(Internationalization.FindString("Utility.Macro.ExistsEx")).ShowDialog();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            });
            this.btnStartMacro.Click += new RoutedEventHandler(this.BtnStartMacro_Click);
            this.btnclear.Click += (RoutedEventHandler)((s, e) =>
            {
                if (this.lb_MacroItem.Items.Count <= 0)
                    return;
                this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Clear();
                if (!(this.btnStartMacro.Content.ToString() == Internationalization.FindString("Utility.Macro.Start")))
                    return;
                MacroAPI.MACRO_DATA_EX MACRO_DATA = new MacroAPI.MACRO_DATA_EX();
                this.FillMacro(ref MACRO_DATA);
                if (!this.CreateMacroInfo(MACRO_DATA, this.MacroDataList[this.lb_MacroDataList.SelectedIndex]))
                    return;
                this.MacroDataList[this.lb_MacroDataList.SelectedIndex].Edit = Visibility.Visible;
            });
            this.lb_MacroDataList.SelectionChanged += (SelectionChangedEventHandler)((s, e) =>
            {
                if (this.lb_MacroDataList.SelectedIndex != -1)
                {
                    string macroId = this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroID;
                    MacroAPI.MACRO_DATA_EX info = new MacroAPI.MACRO_DATA_EX();
                    MacroAPI.MacroApi_Get2((StringBuilder)null, new StringBuilder(macroId), ref info);
                    if (info.MacroData.Data.KeyTable.Length != 0)
                    {
                        if ((int)info.MacroData.Data.cbFlag == 254)
                            this.ck1.IsChecked = new bool?(true);
                        else if ((int)info.MacroData.Data.cbFlag == (int)byte.MaxValue)
                            this.ck2.IsChecked = new bool?(true);
                        else
                        {
                            this.ckRunCoun.IsChecked = new bool?(true);
                            this.labRunCount.Text = info.MacroData.Data.cbFlag.ToString();
                        }
                        this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList = new ObservableCollection<MacroItem>();
                        this.lb_MacroItem.ItemsSource = (IEnumerable)this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList;
                        for (int index1 = 0; index1 < info.MacroData.Data.KeyTable.Length; ++index1)
                        {
                            if ((int)info.MacroData.Data.KeyTable[index1].cbVkCode > 0)
                            {
                                byte cbVkCode = info.MacroData.Data.KeyTable[index1].cbVkCode;
                                string str = (int)cbVkCode == 0 ? "" : MacroHelp.DataTable.Rows[0]["CODE_" + ((int)cbVkCode).ToString("X2")].ToString();
                                ushort span = (ushort)(info.MacroData.Data.KeyTable[index1].wHeigSpanTime_LowKeyState & 32767);
                                // FillMacro gives a key that no Delay follows a span of 5: on the last key that is no
                                // delay, elsewhere it is a real 25 ms one.
                                if (span == 5 && (index1 + 1 == info.MacroData.Data.KeyTable.Length || (int)info.MacroData.Data.KeyTable[index1 + 1].cbVkCode == 0))
                                    span -= 5;
                                ushort delay = (ushort)(span * 5);
                                byte keyState = (byte)(info.MacroData.Data.KeyTable[index1].wHeigSpanTime_LowKeyState >> 15 & 1);
                                if (keyState == 1)
                                {
                                    this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Add(new MacroItem()
                                    {
                                        ID = this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count,
                                        ItemAction = "KeyDown",
                                        ItemType = Internationalization.FindString("Utility.Macro.Pressed"),
                                        KeyCode = cbVkCode,
                                        ItemTxt = str
                                    });
                                    if (delay > 5)
                                        this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Add(new MacroItem()
                                        {
                                            ID = this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count,
                                            ItemAction = "Delay",
                                            ItemType = Internationalization.FindString("Utility.Macro.ms"),
                                            ItemTxt = delay.ToString(),
                                            Delay = delay
                                        });
                                }
                                if (keyState == 0)
                                {
                                    this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Add(new MacroItem()
                                    {
                                        ID = this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count,
                                        ItemAction = "KeyUp",
                                        ItemType = Internationalization.FindString("Utility.Macro.Released"),
                                        KeyCode = cbVkCode,
                                        ItemTxt = str
                                    });
                                    if (delay > 5)
                                        this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Add(new MacroItem()
                                        {
                                            ID = this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count,
                                            ItemAction = "Delay",
                                            ItemType = Internationalization.FindString("Utility.Macro.ms"),
                                            ItemTxt = delay.ToString(),
                                            Delay = delay
                                        });
                                }
                            }
                        }
                        int num3 = 0;
                        this.ckDelay.IsChecked = new bool?(true);
                        for (int index2 = 0; index2 < this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count - 1; ++index2)
                        {
                            if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index2].ItemAction == "Delay")
                            {
                                if (num3 == 0)
                                {
                                    num3 = this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index2].Delay;
                                }
                                else
                                {
                                    if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index2].Delay != num3)
                                    {
                                        num3 = this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index2].Delay;
                                        this.ckCalc.IsChecked = new bool?(true);
                                        break;
                                    }
                                }
                            }
                        }
                        if (num3 != 0)
                            return;
                        this.ckNoCalc.IsChecked = new bool?(true);
                    }
                }
                else
                {
                    this.lb_MacroItem.ItemsSource = (IEnumerable)null;
                }
            });
            this.Loaded += new RoutedEventHandler((s, e) => this.Init());
        }

        private void BtnStartMacro_Click(object sender, RoutedEventArgs e)
        {
            if (this.btnStartMacro.Content.ToString() == Internationalization.FindString("Utility.Macro.Start"))
            {
                try
                {
                    this.MyMacroHook.UnInsertKBHook();
                    if (this.lb_MacroDataList.SelectedIndex >= 0)
                    {
                        this.lb_MacroDataList.IsEnabled = false;
                        this.ck1.IsEnabled = false;
                        this.ck2.IsEnabled = false;
                        this.labRunCount.IsEnabled = false;
                        this.SpKeyCount.IsEnabled = false;
                        this.btnMacroImport.IsEnabled = false;
                        this.btnMacroExport.IsEnabled = false;
                        this.btnAddMacro.IsEnabled = false;
                        this.btnListTop.IsEnabled = false;
                        this.btnListButtom.IsEnabled = false;
                        this.btnMoveTop.IsEnabled = false;
                        this.btnMoveButtom.IsEnabled = false;
                        this.btnclear.IsEnabled = false;
                        this.txtDelay.IsEnabled = false;
                        this.ckCalc.IsEnabled = false;
                        this.ckNoCalc.IsEnabled = false;
                        this.ckDelay.IsEnabled = false;
                        this.StartCalc = false;
                        this.DataKey.Clear();
                        this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList = new ObservableCollection<MacroItem>();
                        this.lb_MacroItem.ItemsSource = (IEnumerable)this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList;
                        this.MyMacroHook.InsertKBHook(new MacroHook.HookProc(this.KeyboardHookProc));
                        this.btnStartMacro.Content = (object)Internationalization.FindString("Utility.Macro.Stop");
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
            else
                this.Stop();
        }

        public void Stop()
        {
            this.MyMacroHook.UnInsertKBHook();
            if (!(this.btnStartMacro.Content.ToString() == Internationalization.FindString("Utility.Macro.Stop")))
                return;
            this.ckCalc.IsEnabled = true;
            this.ckNoCalc.IsEnabled = true;
            this.ckDelay.IsEnabled = true;
            this.lb_MacroDataList.IsEnabled = true;
            this.ck1.IsEnabled = true;
            this.ck2.IsEnabled = true;
            this.labRunCount.IsEnabled = true;
            this.SpKeyCount.IsEnabled = true;
            this.btnMacroImport.IsEnabled = true;
            this.btnMacroExport.IsEnabled = true;
            this.btnAddMacro.IsEnabled = true;
            this.btnListTop.IsEnabled = true;
            this.btnListButtom.IsEnabled = true;
            this.btnMoveTop.IsEnabled = true;
            this.btnMoveButtom.IsEnabled = true;
            this.btnclear.IsEnabled = true;
            this.txtDelay.IsEnabled = true;
            this.btnStartMacro.Content = (object)Internationalization.FindString("Utility.Macro.Start");
            MacroAPI.MACRO_DATA_EX MACRO_DATA = new MacroAPI.MACRO_DATA_EX();
            this.FillMacro(ref MACRO_DATA);
            if (!this.CreateMacroInfo(MACRO_DATA, this.MacroDataList[this.lb_MacroDataList.SelectedIndex]))
                return;
            this.MacroDataList[this.lb_MacroDataList.SelectedIndex].Edit = Visibility.Visible;
        }

        public ushort FillSize(MacroAPI.MACRO_DATA_EX mACRO)
        {
            int num = 0;
            for (int index = 0; index < mACRO.MacroData.Data.KeyTable.Length; ++index)
            {
                if ((int)mACRO.MacroData.Data.KeyTable[index].cbVkCode != 0)
                    num += 3;
            }
            return (ushort)(35 + num);
        }

        private bool CreateMacroInfo(MacroAPI.MACRO_DATA_EX MACRO_DATA, MacroData macroData)
        {
            int num = 0;
            if (this.ck1.IsChecked.GetValueOrDefault())
                num = 254;
            if (this.ck2.IsChecked.GetValueOrDefault())
                num = (int)byte.MaxValue;
            if (this.ckRunCoun.IsChecked.GetValueOrDefault())
                num = (int)Math.Min(Convert.ToInt16(this.labRunCount.Text), (short)253);
            MACRO_DATA.Head.dwVersion = (uint)256;
            MACRO_DATA.Head.szMacroID = this.SettingMacroData(macroData.MacroID, 128);
            MACRO_DATA.MacroData.Head.chName = this.ConventName(macroData.Name, 32);
            MACRO_DATA.MacroData.Data.cbFlag = (byte)num;
            MACRO_DATA.MacroData.Head.wSize = this.FillSize(MACRO_DATA);
            MACRO_DATA.Head.szAuthor = this.SettingMacroData("anon", 128);
            MacroUI.GetSystemTime(ref MACRO_DATA.Head.stCreate);
            return MacroAPI.MacroApi_Add((StringBuilder)null, MACRO_DATA);
        }

        private void FillMacro(ref MacroAPI.MACRO_DATA_EX MACRO_DATA)
        {
            MACRO_DATA.MacroData.Data.KeyTable = new MacroAPI.MACRO_KEY_DATA[512];
            int index1 = 0;
            int num1 = 1;
            int num2 = 0;
            foreach (MacroItem macroItem in this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList)
            {
                if (this.ckNoCalc.IsChecked.GetValueOrDefault())
                {
                    string itemAction = macroItem.ItemAction;
                    if (!string.IsNullOrEmpty(itemAction))
                    {
                        if (!(itemAction == "KeyDown"))
                        {
                            if (itemAction == "KeyUp")
                            {
                                num1 = 0;
                                num2 = 0;
                                MACRO_DATA.MacroData.Data.KeyTable[index1].cbVkCode = macroItem.KeyCode;
                                MACRO_DATA.MacroData.Data.KeyTable[index1].wHeigSpanTime_LowKeyState = MacroHelp.set16_bit(num2, num1);
                                ++index1;
                            }
                        }
                        else
                        {
                            num1 = 1;
                            num2 = 0;
                            MACRO_DATA.MacroData.Data.KeyTable[index1].cbVkCode = macroItem.KeyCode;
                            MACRO_DATA.MacroData.Data.KeyTable[index1].wHeigSpanTime_LowKeyState = MacroHelp.set16_bit(num2, num1);
                            ++index1;
                        }
                    }
                }
                if (this.ckCalc.IsChecked.GetValueOrDefault() || this.ckDelay.IsChecked.GetValueOrDefault())
                {
                    string itemAction = macroItem.ItemAction;
                    if (!string.IsNullOrEmpty(itemAction))
                    {
                        if (!(itemAction == "KeyDown"))
                        {
                            if (!(itemAction == "KeyUp"))
                            {
                                if (itemAction == "Delay")
                                {
                                    num2 = macroItem.Delay / 5;
                                    if (index1 == 0)
                                        MACRO_DATA.MacroData.Data.KeyTable[index1].wHeigSpanTime_LowKeyState = MacroHelp.set16_bit(num2, num1);
                                    else
                                        MACRO_DATA.MacroData.Data.KeyTable[index1 - 1].wHeigSpanTime_LowKeyState = MacroHelp.set16_bit(num2, num1);
                                }
                            }
                            else
                            {
                                num1 = 0;
                                num2 = 5;
                                MACRO_DATA.MacroData.Data.KeyTable[index1].cbVkCode = macroItem.KeyCode;
                                MACRO_DATA.MacroData.Data.KeyTable[index1].wHeigSpanTime_LowKeyState = MacroHelp.set16_bit(num2, num1);
                                ++index1;
                            }
                        }
                        else
                        {
                            num1 = 1;
                            num2 = 5;
                            MACRO_DATA.MacroData.Data.KeyTable[index1].cbVkCode = macroItem.KeyCode;
                            MACRO_DATA.MacroData.Data.KeyTable[index1].wHeigSpanTime_LowKeyState = MacroHelp.set16_bit(num2, num1);
                            ++index1;
                        }
                    }
                }
            }
        }

        private int KeyboardHookProc(int nCode, int wParam, IntPtr lParam)
        {
            try
            {
                this.MyMacroHook.mKeyMsg = (MacroHook.KeyMSG)Marshal.PtrToStructure(lParam, typeof(MacroHook.KeyMSG));
                byte vkCode = (byte)this.MyMacroHook.mKeyMsg.vkCode;
                string str = (int)vkCode == 0 ? "" : MacroHelp.DataTable.Rows[0]["CODE_" + ((int)vkCode).ToString("X2")].ToString();
                if (wParam == 256 || wParam == 260)
                {
                    if (this.MyMacroHook.mKeyMsg.vkCode == 13 && this.MyMacroHook.mKeyMsg.flags == 1)
                        this.MyMacroHook.mKeyMsg.vkCode = 108;
                    if (this.MyMacroHook.mKeyMsg.vkCode == 244 && this.MyMacroHook.mKeyMsg.flags == 0 && this.MyMacroHook.mKeyMsg.scanCode == 41)
                        this.MyMacroHook.mKeyMsg.vkCode = 231;
                    if (this.MyMacroHook.mKeyMsg.vkCode == 240 && this.MyMacroHook.mKeyMsg.flags == 0 && this.MyMacroHook.mKeyMsg.scanCode == 58)
                        this.MyMacroHook.mKeyMsg.vkCode = 230;
                    if (this.MyMacroHook.mKeyMsg.vkCode == 242 && this.MyMacroHook.mKeyMsg.flags == 0 && this.MyMacroHook.mKeyMsg.scanCode == 112)
                        this.MyMacroHook.mKeyMsg.vkCode = 229;
                    if (this.MyMacroHook.mKeyMsg.vkCode == 28 && this.MyMacroHook.mKeyMsg.flags == 0 && this.MyMacroHook.mKeyMsg.scanCode == 121)
                        this.MyMacroHook.mKeyMsg.vkCode = 228;
                    if (this.MyMacroHook.mKeyMsg.vkCode == 29 && this.MyMacroHook.mKeyMsg.flags == 0 && this.MyMacroHook.mKeyMsg.scanCode == 123)
                        this.MyMacroHook.mKeyMsg.vkCode = 227;
                    vkCode = (byte)this.MyMacroHook.mKeyMsg.vkCode;
                    str = (int)vkCode == 0 ? "" : MacroHelp.DataTable.Rows[0]["CODE_" + ((int)vkCode).ToString("X2")].ToString();
                    if (!this.DataKey.Exists((Predicate<int>)(var => var == this.MyMacroHook.mKeyMsg.vkCode)))
                    {
                        this.DataKey.Add(this.MyMacroHook.mKeyMsg.vkCode);
                        this.Delaytime = (int)((DateTime.Now.Ticks - this.MarkTime.Ticks) / 10000L);
                        this.MarkTime = DateTime.Now;
                        this.CalcDelay();
                        this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Add(new MacroItem()
                        {
                            ID = this.lb_MacroItem.Items.Count,
                            ItemType = Internationalization.FindString("Utility.Macro.Pressed"),
                            ItemAction = "KeyDown",
                            ItemTxt = str,
                            KeyCode = vkCode
                        });
                    }
                }
                if (wParam == 257 || wParam == 261)
                {
                    if (this.MyMacroHook.mKeyMsg.vkCode == 13 && this.MyMacroHook.mKeyMsg.flags == 129)
                        this.MyMacroHook.mKeyMsg.vkCode = 108;
                    if (this.MyMacroHook.mKeyMsg.vkCode == 243 && this.MyMacroHook.mKeyMsg.flags == 128 && this.MyMacroHook.mKeyMsg.scanCode == 41)
                        this.MyMacroHook.mKeyMsg.vkCode = 231;
                    if (this.MyMacroHook.mKeyMsg.vkCode == 240 && this.MyMacroHook.mKeyMsg.flags == 128 && this.MyMacroHook.mKeyMsg.scanCode == 112)
                        this.MyMacroHook.mKeyMsg.vkCode = 229;
                    if (this.MyMacroHook.mKeyMsg.vkCode == 28 && this.MyMacroHook.mKeyMsg.flags == 128 && this.MyMacroHook.mKeyMsg.scanCode == 121)
                        this.MyMacroHook.mKeyMsg.vkCode = 228;
                    if (this.MyMacroHook.mKeyMsg.vkCode == 29 && this.MyMacroHook.mKeyMsg.flags == 128 && this.MyMacroHook.mKeyMsg.scanCode == 123)
                        this.MyMacroHook.mKeyMsg.vkCode = 227;
                    vkCode = (byte)this.MyMacroHook.mKeyMsg.vkCode;
                    str = (int)vkCode == 0 ? "" : MacroHelp.DataTable.Rows[0]["CODE_" + ((int)vkCode).ToString("X2")].ToString();
                    if (this.DataKey.Exists((Predicate<int>)(var => var == this.MyMacroHook.mKeyMsg.vkCode)))
                    {
                        this.DataKey.Remove(this.MyMacroHook.mKeyMsg.vkCode);
                        this.Delaytime = (int)((DateTime.Now.Ticks - this.MarkTime.Ticks) / 10000L);
                        this.MarkTime = DateTime.Now;
                        this.CalcDelay();
                        this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Add(new MacroItem()
                        {
                            ID = this.lb_MacroItem.Items.Count,
                            ItemType = Internationalization.FindString("Utility.Macro.Released"),
                            ItemAction = "KeyUp",
                            ItemTxt = str,
                            KeyCode = vkCode
                        });
                    }
                    else
                        return 1;
                }
                int count = this.lb_MacroItem.Items.Count;
                if (count > 0)
                    this.lb_MacroItem.ScrollIntoView(this.lb_MacroItem.Items[count - 1]);
                if (count >= this.MaxCount)
                    this.BtnStartMacro_Click((object)this.btnStartMacro, (RoutedEventArgs)null);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            return 1;
        }

        public void CalcDelay()
        {
            if (this.ckCalc.IsChecked.GetValueOrDefault())
            {
                int num = this.Delaytime - this.Delaytime % 5;
                if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count > 0)
                    this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Add(new MacroItem()
                    {
                        ID = this.lb_MacroItem.Items.Count,
                        ItemType = Internationalization.FindString("Utility.Macro.ms"),
                        ItemAction = "Delay",
                        Delay = num,
                        ItemTxt = num.ToString()
                    });
            }
            if (!this.ckDelay.IsChecked.GetValueOrDefault())
                return;
            this.Delaytime = Convert.ToInt16(this.txtDelay.Text);
            int num1 = this.Delaytime - this.Delaytime % 5;
            if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count <= 0)
                return;
            this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Add(new MacroItem()
            {
                ID = this.lb_MacroItem.Items.Count,
                ItemType = Internationalization.FindString("Utility.Macro.ms"),
                ItemAction = "Delay",
                Delay = num1,
                ItemTxt = num1.ToString()
            });
        }

        public byte[] ConventName(string value, int len)
        {
            string str = string.Empty;
            int width = 0;
            for (int index = 0; index < value.Length; ++index)
            {
                if ((int)value[index] >= 19968 && (int)value[index] <= 40891)
                    width += 2;
                else
                    ++width;
                str += value[index].ToString();
                if (width >= 18)
                {
                    str += "...";
                    break;
                }
            }
            byte[] bytes = UTF8Encoding.UTF8.GetBytes(str);
            byte[] numArray = new byte[len];
            for (int index = 0; index < bytes.Length && index < len; ++index)
                numArray[index] = bytes[index];
            return numArray;
        }

        public byte[] SettingMacroData(string value, int len)
        {
            byte[] bytes = UnicodeEncoding.Unicode.GetBytes(value);
            byte[] numArray = new byte[len];
            for (int index = 0; index < bytes.Length; ++index)
                numArray[index] = bytes[index];
            return numArray;
        }

        public string GetMacroID()
        {
            return Guid.NewGuid().ToString();
        }

        public void Init()
        {
            this.MacroDataList = new ObservableCollection<MacroData>();
            this.lb_MacroDataList.ItemsSource = (IEnumerable)this.MacroDataList;
            int count = MacroAPI.MacroApi_GetCount((StringBuilder)null);
            try
            {
                this.lb_MacroDataList.SelectedIndex = -1;
                for (int Index = 0; Index < count; ++Index)
                {
                    MacroData macroData = new MacroData();
                    MacroAPI.MACRO_DATA_EX info = new MacroAPI.MACRO_DATA_EX();
                    MacroAPI.MacroApi_Get1((StringBuilder)null, Index, ref info);
                    macroData.Name = MacroHelp.GetStrID(info.MacroData.Head.chName);
                    macroData.MacroID = MacroHelp.GetStrID(info.Head.szMacroID);
                    macroData.ID = macroData.MacroID;
                    macroData.Edit = Visibility.Hidden;
                    this.MacroDataList.Add(macroData);
                }
                if (this.MacroDataList.Count <= 0)
                    return;
                this.lb_MacroDataList.SelectedIndex = 0;
            }
            catch (Exception)
            {
                MessageBox.Show("macroID 转换出错");
            }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (this.textBox != null && this.textBox.Visibility == Visibility.Visible)
            {
                this.label.Visibility = Visibility.Visible;
                this.stackPanel.Visibility = Visibility.Visible;
                this.textBox.Visibility = Visibility.Hidden;
            }
            StackPanel parentObject = MacroHelp.GetParentObject<StackPanel>(sender as Button, "root");
            this.label = MacroHelp.FindChildOfType<TextBlock>((DependencyObject)parentObject);
            this.stackPanel = MacroHelp.FindChildOfType<StackPanel>((DependencyObject)parentObject);
            this.textBox = MacroHelp.FindChildOfType<TextBox>((DependencyObject)parentObject);
            this.label.Visibility = Visibility.Hidden;
            this.stackPanel.Visibility = Visibility.Hidden;
            this.textBox.Visibility = Visibility.Visible;
            this.textBox.Text = this.label.Text.ToString();
            this.textBox.Tag = this.label.Tag;
        }

        private void btnDel_Click(object sender, RoutedEventArgs e)
        {
            string id = (sender as Button).Content.ToString();
            MacroData macroData = ((IEnumerable<MacroData>)this.MacroDataList).ToList<MacroData>().Find((Predicate<MacroData>)(v => v.MacroID == id));
            if (macroData == null || !MacroAPI.MacroApi_Delete((StringBuilder)null, new StringBuilder(id)))
                return;
            this.lb_MacroDataList.SelectedIndex = 0;
            this.MacroDataList.Remove(macroData);
        }

        private void txteditName_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox mytxt = sender as TextBox;
            if (mytxt.Text.Length <= 0 || e.Key != Key.Return)
                return;
            if (((IEnumerable<MacroData>)this.MacroDataList).ToList<MacroData>().Exists((Predicate<MacroData>)(v => v.Name == mytxt.Text)) && mytxt.Tag.ToString() != ((IEnumerable<MacroData>)this.MacroDataList).ToList<MacroData>().Find((Predicate<MacroData>)(v => v.Name == mytxt.Text)).MacroID)
            {
                MessageBox.Show(Internationalization.FindString("Utility.Macro.ExistsEx"));
            }
            else
            {
                MacroData macroData1 = ((IEnumerable<MacroData>)this.MacroDataList).ToList<MacroData>().Find((Predicate<MacroData>)(v => v.MacroID == mytxt.Tag.ToString()));
                if (macroData1.Name != mytxt.Text)
                {
                    MacroAPI.MACRO_DATA_EX macroDataEx = new MacroAPI.MACRO_DATA_EX();
                    string text = mytxt.Text.ToString();
                    MacroAPI.MacroApi_Get2((StringBuilder)null, new StringBuilder(macroData1.MacroID), ref macroDataEx);
                    macroDataEx.Head.dwVersion = (uint)256;
                    macroDataEx.Head.szMacroID = this.SettingMacroData(macroData1.MacroID.ToString(), 128);
                    macroDataEx.MacroData.Head.chName = this.ConventName(text, 32);
                    MacroUI.GetSystemTime(ref macroDataEx.Head.stCreate);
                    if (MacroAPI.MacroApi_Add((StringBuilder)null, macroDataEx))
                    {
                        macroData1.Edit = Visibility.Visible;
                        macroData1.Name = MacroHelp.GetStrID(macroDataEx.MacroData.Head.chName);
                    }
                }
                mytxt.Visibility = Visibility.Hidden;
                this.label.Visibility = Visibility.Visible;
                this.stackPanel.Visibility = Visibility.Visible;
            }
        }

        private void btnEditDelay_Click(object sender, RoutedEventArgs e)
        {
            if (this.txtConpy != null && this.txtConpy.Visibility == Visibility.Visible)
            {
                int conpyId = Convert.ToInt16(this.txtConpy.Tag);
                if (!short.TryParse(this.txtConpy.Text, out _))
                    this.txtConpy.Text = "10";
                if (((IEnumerable<MacroItem>)this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList).ToList<MacroItem>().Find((Predicate<MacroItem>)(V => V.ID == conpyId)).Delay.ToString() != this.txtConpy.Text.ToString())
                {
                    ((IEnumerable<MacroItem>)this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList).ToList<MacroItem>().Find((Predicate<MacroItem>)(V => V.ID == conpyId)).Delay = Convert.ToInt16(this.txtConpy.Text.ToString());
                    ((IEnumerable<MacroItem>)this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList).ToList<MacroItem>().Find((Predicate<MacroItem>)(V => V.ID == conpyId)).ItemTxt = this.txtConpy.Text;
                    this.macroItemSP.Visibility = Visibility.Visible;
                    this.txtConpy.Visibility = Visibility.Hidden;
                    if (this.btnStartMacro.Content.ToString() == Internationalization.FindString("Utility.Macro.Start") && this.lb_MacroItem.Items.Count > 0)
                    {
                        MacroAPI.MACRO_DATA_EX MACRO_DATA = new MacroAPI.MACRO_DATA_EX();
                        this.FillMacro(ref MACRO_DATA);
                        if (this.CreateMacroInfo(MACRO_DATA, this.MacroDataList[this.lb_MacroDataList.SelectedIndex]))
                            this.MacroDataList[this.lb_MacroDataList.SelectedIndex].Edit = Visibility.Visible;
                    }
                }
                else
                {
                    ((IEnumerable<MacroItem>)this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList).ToList<MacroItem>().Find((Predicate<MacroItem>)(V => V.ID == conpyId)).Delay = Convert.ToInt16(this.txtConpy.Text.ToString());
                    ((IEnumerable<MacroItem>)this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList).ToList<MacroItem>().Find((Predicate<MacroItem>)(V => V.ID == conpyId)).ItemTxt = this.txtConpy.Text;
                    this.macroItemSP.Visibility = Visibility.Visible;
                    this.txtConpy.Visibility = Visibility.Hidden;
                }
            }
            this.macroItemSP = MacroHelp.GetParentObject<StackPanel>(sender as Button, "root");
            TextBox obj = MacroHelp.FindChildOfType<TextBox>((DependencyObject)MacroHelp.GetParentObject<Grid>((DependencyObject)this.macroItemSP, "gr"));
            int tag = Convert.ToInt16(obj.Tag);
            obj.Text = ((IEnumerable<MacroItem>)this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList).ToList<MacroItem>().Find((Predicate<MacroItem>)(V => V.ID == tag)).Delay.ToString();
            this.macroItemSP.Visibility = Visibility.Hidden;
            obj.Visibility = Visibility.Visible;
            this.txtConpy = obj;
        }

        private void btnDelItem_Click(object sender, RoutedEventArgs e)
        {
            MacroItem macroItem1 = ((IEnumerable<MacroItem>)this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList).ToList<MacroItem>().Find((Predicate<MacroItem>)(v => v.ID.ToString() == (sender as Button).Content.ToString()));
            if (macroItem1.ItemAction == "KeyDown")
            {
                int index1 = ((IEnumerable<MacroItem>)this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList).ToList<MacroItem>().FindIndex((Predicate<MacroItem>)(v => v.ID.ToString() == (sender as Button).Content.ToString()));
                bool flag1 = true;
                bool flag2 = true;
                bool flag3 = true;
                bool flag4 = true;
                try
                {
                    for (int index2 = 0; index2 < 4 && this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count > 0 && index1 < this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count; ++index2)
                    {
                        if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].ItemAction == "KeyDown" & flag3)
                        {
                            if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].KeyCode == macroItem1.KeyCode)
                            {
                                this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Remove(this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1]);
                                flag3 = false;
                            }
                        }
                        else if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].ItemAction == "Delay" & flag2 && !flag3)
                        {
                            this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Remove(this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1]);
                            flag2 = false;
                        }
                        else if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].ItemAction == "KeyUp" & flag1)
                        {
                            if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].KeyCode == macroItem1.KeyCode)
                            {
                                this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Remove(this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1]);
                                flag1 = false;
                            }
                        }
                        else if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].ItemAction == "Delay" && !flag1 && flag4)
                        {
                            this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Remove(this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1]);
                            flag4 = false;
                        }
                    }
                    if (!flag3 & flag1)
                    {
                        for (int index2 = index1; index2 < this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count && index1 < this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count; ++index1)
                        {
                            if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].ItemAction == "KeyUp" & flag1 && this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].KeyCode == macroItem1.KeyCode)
                            {
                                this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Remove(this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1]);
                                flag1 = false;
                            }
                            if (index1 < this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count && this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].ItemAction == "Delay" && !flag1 && flag4)
                            {
                                this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Remove(this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1]);
                                flag4 = false;
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            if (macroItem1.ItemAction == "KeyUp")
            {
                int index1 = ((IEnumerable<MacroItem>)this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList).ToList<MacroItem>().FindIndex((Predicate<MacroItem>)(v => v.ID.ToString() == (sender as Button).Content.ToString()));
                bool flag1 = true;
                bool flag2 = true;
                bool flag3 = true;
                bool flag4 = true;
                try
                {
                    for (int index2 = 0; index2 < 4 && this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count > 0 && index1 >= 0; ++index2)
                    {
                        if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].ItemAction == "KeyUp" & flag1)
                        {
                            if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].KeyCode == macroItem1.KeyCode)
                            {
                                this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Remove(this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1]);
                                --index1;
                                flag1 = false;
                            }
                        }
                        else if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].ItemAction == "Delay" && !flag1 & flag2)
                        {
                            this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Remove(this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1]);
                            --index1;
                            flag2 = false;
                        }
                        else if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].ItemAction == "KeyDown" & flag3)
                        {
                            if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].KeyCode == macroItem1.KeyCode)
                            {
                                this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Remove(this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1]);
                                --index1;
                                flag3 = false;
                            }
                        }
                        else if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].ItemAction == "Delay" && !flag3 & flag4)
                        {
                            this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Remove(this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1]);
                            --index1;
                            flag4 = false;
                        }
                    }
                    if (flag3 && !flag1)
                    {
                        for (int index2 = index1; index2 >= 0 && this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count > 0; --index1)
                        {
                            if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].ItemAction == "KeyDown" & flag3 && this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].KeyCode == macroItem1.KeyCode)
                            {
                                this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Remove(this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1]);
                                flag3 = false;
                            }
                            if (index1 < this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count && this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1].ItemAction == "Delay" && !flag3 & flag4)
                            {
                                this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Remove(this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[index1]);
                                flag4 = false;
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            if (this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Count == 1 && this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[0].ItemAction == "Delay")
                this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList.Remove(this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList[0]);
            if (this.btnStartMacro.Content.ToString() != Internationalization.FindString("Utility.Macro.Start"))
                return;
            MacroAPI.MACRO_DATA_EX MACRO_DATA = new MacroAPI.MACRO_DATA_EX();
            this.FillMacro(ref MACRO_DATA);
            if (!this.CreateMacroInfo(MACRO_DATA, this.MacroDataList[this.lb_MacroDataList.SelectedIndex]))
                return;
            this.MacroDataList[this.lb_MacroDataList.SelectedIndex].Edit = Visibility.Visible;
        }

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox.Text.Length <= 0 || e.Key != Key.Return)
                return;
            if (!short.TryParse(textBox.Text, out short delay) || delay < 5)
                textBox.Text = "10";
            int conpyId = Convert.ToInt16(textBox.Tag);
            ((IEnumerable<MacroItem>)this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList).ToList<MacroItem>().Find((Predicate<MacroItem>)(V => V.ID == conpyId)).Delay = Convert.ToInt16(textBox.Text.ToString());
            ((IEnumerable<MacroItem>)this.MacroDataList[this.lb_MacroDataList.SelectedIndex].MacroItemList).ToList<MacroItem>().Find((Predicate<MacroItem>)(V => V.ID == conpyId)).ItemTxt = textBox.Text;
            this.macroItemSP.Visibility = Visibility.Visible;
            textBox.Visibility = Visibility.Hidden;
            if (!(this.btnStartMacro.Content.ToString() == Internationalization.FindString("Utility.Macro.Start")) || this.lb_MacroItem.Items.Count <= 0)
                return;
            MacroAPI.MACRO_DATA_EX MACRO_DATA = new MacroAPI.MACRO_DATA_EX();
            this.FillMacro(ref MACRO_DATA);
            if (!this.CreateMacroInfo(MACRO_DATA, this.MacroDataList[this.lb_MacroDataList.SelectedIndex]))
                return;
            this.MacroDataList[this.lb_MacroDataList.SelectedIndex].Edit = Visibility.Visible;
        }

        private void labRunCount_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return || this.labRunCount.Text.Length <= 0)
                return;
            if (!short.TryParse(this.labRunCount.Text, out short runCount) || runCount <= 0)
                this.labRunCount.Text = "1";
            if (!(this.btnStartMacro.Content.ToString() == Internationalization.FindString("Utility.Macro.Start")) || this.lb_MacroItem.Items.Count <= 0)
                return;
            MacroAPI.MACRO_DATA_EX MACRO_DATA = new MacroAPI.MACRO_DATA_EX();
            this.FillMacro(ref MACRO_DATA);
            if (!this.CreateMacroInfo(MACRO_DATA, this.MacroDataList[this.lb_MacroDataList.SelectedIndex]))
                return;
            this.MacroDataList[this.lb_MacroDataList.SelectedIndex].Edit = Visibility.Visible;
        }

        private void ck1_Click(object sender, RoutedEventArgs e)
        {
            if (!(this.btnStartMacro.Content.ToString() == Internationalization.FindString("Utility.Macro.Start")) || this.lb_MacroItem.Items.Count <= 0)
                return;
            MacroAPI.MACRO_DATA_EX MACRO_DATA = new MacroAPI.MACRO_DATA_EX();
            this.FillMacro(ref MACRO_DATA);
            if (!this.CreateMacroInfo(MACRO_DATA, this.MacroDataList[this.lb_MacroDataList.SelectedIndex]))
                return;
            this.MacroDataList[this.lb_MacroDataList.SelectedIndex].Edit = Visibility.Visible;
        }

        private void ck2_Click(object sender, RoutedEventArgs e)
        {
            if (!(this.btnStartMacro.Content.ToString() == Internationalization.FindString("Utility.Macro.Start")) || this.lb_MacroItem.Items.Count <= 0)
                return;
            MacroAPI.MACRO_DATA_EX MACRO_DATA = new MacroAPI.MACRO_DATA_EX();
            this.FillMacro(ref MACRO_DATA);
            if (!this.CreateMacroInfo(MACRO_DATA, this.MacroDataList[this.lb_MacroDataList.SelectedIndex]))
                return;
            this.MacroDataList[this.lb_MacroDataList.SelectedIndex].Edit = Visibility.Visible;
        }

        private void ckRunCoun_Click(object sender, RoutedEventArgs e)
        {
            if (!(this.btnStartMacro.Content.ToString() == Internationalization.FindString("Utility.Macro.Start")) || this.lb_MacroItem.Items.Count <= 0)
                return;
            MacroAPI.MACRO_DATA_EX MACRO_DATA = new MacroAPI.MACRO_DATA_EX();
            this.FillMacro(ref MACRO_DATA);
            if (!this.CreateMacroInfo(MACRO_DATA, this.MacroDataList[this.lb_MacroDataList.SelectedIndex]))
                return;
            this.MacroDataList[this.lb_MacroDataList.SelectedIndex].Edit = Visibility.Visible;
        }

        private void txtDelay_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return || this.txtDelay.Text.Length <= 0 || (short.TryParse(this.txtDelay.Text, out short delay) && delay >= 10))
                return;
            this.txtDelay.Text = "10";
        }

        private void labRunCount_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (Convert.ToInt16(this.labRunCount.Text) > 0)
                    return;
                this.labRunCount.Text = "1";
            }
            catch (Exception)
            {
                this.labRunCount.Text = "1";
            }
        }

        private void labRunCount_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Convert.ToInt16(this.labRunCount.Text) > 0)
                    return;
                this.labRunCount.Text = "1";
            }
            catch (Exception)
            {
                this.labRunCount.Text = "1";
            }
        }

        private void txt_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!char.IsDigit(e.Text, e.Text.Length - 1))
                e.Handled = true;
        }

        private void ckNoCalc_Checked(object sender, RoutedEventArgs e) => this.MaxCount = 512;

        private void ckCalc_Checked(object sender, RoutedEventArgs e)
        {
            this.MaxCount = 1023;
        }

        private void ckDelay_Checked(object sender, RoutedEventArgs e) => this.MaxCount = 1023;
    }
}
