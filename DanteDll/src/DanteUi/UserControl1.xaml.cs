/*
 * Draws a Dante routing matrix as a WPF control, with receiving devices down the left,
 * transmitting devices across the top, and one grid cell per receiver/transmitter pair whose
 * channel crosspoints are subscribed or unsubscribed by clicking. A three-second DispatcherTimer
 * polls the static Network instance and syncs the devices collection by device name. The
 * collection's change handler keeps routeControls as a square matrix, and rDeviceControls and
 * tDeviceControls as lists, all indexed in the same order as devices. Callbacks registered with
 * CNetworkDll deliver per-device query results, which are decoded on the UI thread into each
 * device's view models. OnRender recomputes layout and scroll offsets, paints the grid, header
 * bands, names and hover highlights in that order, and stores the rectangles that the mouse
 * handlers later hit-test.
 */
using Tiger.bas.Core;
using DanteUi.ViewModel;
using DanteDll;
using DanteUi.Helper;
using DataPack = DanteUi.Helper.DataPackHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MenuItem = System.Windows.Controls.MenuItem;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Xml.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using System.Timers;
using System.Threading;


namespace DanteUi {

	/// <summary>
	///     Container that displays all the connections between Dante transmitters and receivers.
	/// </summary>
	public partial class UserControl1 {
		#region Fields
		/// <summary>
		/// The three delegates are kept in fields for the lifetime of the control because they are
		/// handed to CNetworkDll as callbacks, and a delegate that is no longer referenced from
		/// managed code could be collected while still registered.
		/// </summary>
		private CNetworkDll.CallbackFun _callback;
		private CNetworkDll.UpdateCallbackFun _updateCallback;
		private CNetworkDll.ErrorCallback _errorCallback;

		/// <summary>
		/// Holds a single entry, which the constructor fills with the string "0".
		/// </summary>
		private readonly string[] listernNames = new string[1];
		/// <summary>
		/// Bound as the ItemsSource of the side list; AddDevice and DelDevice keep it in step with
		/// devices, one view model per device.
		/// </summary>
		public ObservableCollection<DanteDeviceViewModel> DanteDeviceViewModels { get; set; } = new ObservableCollection<DanteDeviceViewModel>();
		/// <summary>
		/// Width of the side device panel when expanded; foldWidth is used instead when it is
		/// folded, and every horizontal offset in the drawing adds whichever of the two applies.
		/// </summary>
		private double devicePnlWidth = 340;
		private double foldWidth = 20;
		private bool isDevPnlExpand = true;
		
		/// <summary>
		/// Rate-limits the refresh button: while updateClickTimerAction is true, further refresh
		/// clicks are ignored, and updateClickTimerCount counts the 100 ms ticks until the window
		/// closes.
		/// </summary>
		private System.Timers.Timer updateClickTimer;
		private bool updateClickTimerAction=false;
		private int updateClickTimerCount=0;

		/// <summary>
		/// Extra horizontal gap added after each transmitter column, on top of the len + lpadding
		/// pitch.
		/// </summary>
		int wpadding = 4;      //横向间距
		readonly int hpadding = 4;       //纵向间距
		/// <summary>
		/// With len = 14 and lpadding = 1, every cell, channel row and channel column advances by
		/// 15 pixels.
		/// </summary>
		readonly int lpadding = 1;       //连接孔间距

		const int len = 14;       //连接孔矩形大小
		/// <summary>
		/// namelen + padding = 225 is the size of the top and left header bands, which is why
		/// startY starts at 225 and startX at 225 plus the panel width.
		/// </summary>
		const int namelen = 200;      //设备名称宽度
		readonly int padding = 25;      //设备名称panel内边距

		/// <summary>
		/// Offset of channel-name text from the left edge of its name box.
		/// </summary>
		readonly int testPadding = 10;

		/// <summary>
		///     描述整个控件所需的宽度，从x坐标为startX开始
		/// </summary>
		double width1 = 0;
		/// <summary>
		///     描述整个控件所需的高度，从y坐标为startY开始
		/// </summary>
		double height1 = 0;

		bool isdrawRoute = true;

		/// <summary>
		/// routeControls[r][t] is the cell for receiver devices[r] and transmitter devices[t];
		/// Devices_CollectionChanged keeps it an n-by-n matrix, so every row has as many entries as
		/// there are rows.
		/// </summary>
		readonly List<List<RouteControl>> routeControls = new List<List<RouteControl>>();
		/// <summary>
		/// Receiver and transmitter name entries, index-aligned with devices and with the rows and
		/// columns of routeControls.
		/// </summary>
		readonly List<DeviceControl> rDeviceControls = new List<DeviceControl>();
		readonly List<DeviceControl> tDeviceControls = new List<DeviceControl>();

		readonly Pen pen = new Pen(new SolidColorBrush(Color.FromArgb(255, 180, 180, 180)), 1);
		readonly Pen blackPen = new Pen(new SolidColorBrush(Color.FromArgb(255, 20, 20, 20)), 1);
		readonly Pen redPen = new Pen(new SolidColorBrush(Color.FromArgb(255, 255, 0, 0)), 1);

		readonly Brush brush = new SolidColorBrush(Color.FromArgb(255, 133, 133, 133));
		readonly Brush fbrush = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));

		readonly Brush backBrush = new SolidColorBrush(Color.FromArgb(255, 204, 221, 240));
		/// <summary>
		/// Alpha 90 makes the hover colour translucent, so cells and names underneath stay visible
		/// when highlighted.
		/// </summary>
		readonly Brush overBrush = new SolidColorBrush(Color.FromArgb(90, 26, 77, 138));
		readonly Brush backBrush2 = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));

		ImageSource routeImage = null;

		/// <summary>
		/// Static, so every instance of the control shares one Network; it is created in the
		/// constructor before Init and used by the poll timer, the click handlers and every
		/// RouteControl.
		/// </summary>
		public static Network NetWorkInstance;

		/// <summary>
		/// Created in Init; drives UpdateNetwork every three seconds on the UI dispatcher.
		/// </summary>
		private DispatcherTimer timer_;
		/// <summary>
		/// _curPoint is the last mouse-down position; _movePoint is the latest pointer position,
		/// refreshed on mouse move and again at the start of each render.
		/// </summary>
		private Point _curPoint;
		private Point _movePoint;
		/// <summary>
		/// The 14-pixel header cell last found under the pointer by DrawRoute; MouseMove skips
		/// repainting while the pointer stays inside it.
		/// </summary>
		private Rect curRect;
		/// <summary>
		/// Top-left of the grid in control coordinates; both are recomputed from the scrollbars by
		/// UserControl1_SizeChanged, which runs at every render.
		/// </summary>
		private int startX;
		private int startY = 225;
		#endregion


		/// <summary>
		/// InitializeComponent must run first so that listItems, rBar and bBar exist before they
		/// are bound or hooked.
		/// </summary>
		public UserControl1() {
			InitializeComponent();
			listItems.ItemsSource = DanteDeviceViewModels;
			for (int c = 0; c < listernNames.Length; c++) {
				listernNames[c] = c.ToString();
			}
			// With the panel expanded this is 200 + 25 + 340 = 565; folded it would be 200 + 25 +
			// 20 = 245.
			startX = namelen + padding + (int)(isDevPnlExpand ? devicePnlWidth : foldWidth);
			_callback = new CNetworkDll.CallbackFun(Callback);
			_updateCallback = new CNetworkDll.UpdateCallbackFun(UpdateCallback);
			_errorCallback = new CNetworkDll.ErrorCallback(ErrorCallback);
			
			// The native monitoring library is initialised before the Network instance is created,
			// and the callbacks are registered only after all event handlers are in place.
			CControlMonDll.ControlMon_Init();
			
			NetWorkInstance = new Network(100, 100);
			Init();

			this.SizeChanged += UserControl1_SizeChanged;
			rBar.Scroll += RBar_Scroll;
			bBar.Scroll += BBar_Scroll;
			// The language dictionary is swapped in on Loaded, once the resources declared with
			// the control are available.
			Loaded += (s, e) => {
				ChangeLang();
			};
			CNetworkDll.SetCallBackFun(_callback);
			CNetworkDll.SetCallBackUpdate(_updateCallback);
			CNetworkDll.SetCallBackError(_errorCallback);
			
			// Created but not started; StartUpdateClickTimer starts it, and its Elapsed handler
			// runs on a thread-pool thread rather than the UI thread.
			updateClickTimer = new System.Timers.Timer(100);
			updateClickTimer.Elapsed += UpdateClickTimerHandler;
			updateClickTimer.AutoReset = true;
		}
		/// <summary>
		/// Counts ticks of updateClickTimer; on the 71st tick, about 7.1 seconds after starting, it
		/// stops the timer and clears the flag so the refresh button works again.
		/// </summary>
		private void UpdateClickTimerHandler(object source, ElapsedEventArgs e){
			updateClickTimerCount++;
			if(updateClickTimerCount>70){
				Console.WriteLine("UpdateClickTimerHandler finish");
				updateClickTimer.Stop();
				updateClickTimerAction=false;
			}
			
		}
		/// <summary>
		/// Acts only when no refresh window is open: it restarts the native Dante communication and
		/// empties the device list, so the next poll in UpdateNetwork sees every device as new and
		/// rebuilds the grid.
		/// </summary>
		private void StartUpdateClickTimer(){
			if(!updateClickTimerAction){
				updateClickTimerAction=true;
				updateClickTimerCount=0;
				Console.WriteLine("StartUpdateClickTimer");
				updateClickTimer.Start();
				NetWorkInstance.ReStartDanteComm();
			
				ClearUIDevices();
			}
			
		}
		/// <summary>
		/// Removes one device per pass and breaks out of the foreach, because removing from the
		/// ObservableCollection while enumerating it would invalidate the enumerator; the outer
		/// loop repeats until the collection is empty.
		/// </summary>
		private void ClearUIDevices(){
			do{
				foreach(Device d in devices){
					DelDevice(d);
					break;
				}
			}while(devices.Count()>0);
		}
		
		/// <summary>
		/// Marshalled to the dispatcher because it touches resources and shows a message box; a
		/// ReNameError shows the ReNameTip string from the first merged dictionary, and a
		/// ReNameSucess is ignored.
		/// </summary>
		private void ErrorCallback(int errorCode) {
			Dispatcher.BeginInvoke(new Action(() => {
				switch ((DanteDllErrorCode)errorCode) {
					case  DanteDllErrorCode.ReNameError:
						string val = (string)Resources.MergedDictionaries[0]["ReNameTip"];
						MessageBox.Show(val);
						break;
					case DanteDllErrorCode.ReNameSucess:
						break;
				}
			}));
		}
		private void UserControl1_Loaded(object sender, RoutedEventArgs e) {
			ChangeLang();
		}
		/// <summary>
		///     将int数值转换为ip地址.
		/// </summary>
		/// <param name="ipInt">一个整数</param>
		/// <returns>ip地址</returns>
		public static string IntToIp2(long ipInt) {
			StringBuilder sb = new StringBuilder();
			// Reads the integer as most significant byte first, so 0xC0A80101 becomes 192.168.1.1.
			sb.Append((ipInt >> 24) & 0xFF).Append(".");
			sb.Append((ipInt >> 16) & 0xFF).Append(".");
			sb.Append((ipInt >> 8) & 0xFF).Append(".");
			sb.Append(ipInt & 0xFF);
			return sb.ToString();
		}


		/// <summary>
		///     将int数值转换为ip地址
		/// </summary>
		/// <param name="ipInt">一个整数</param>
		/// <returns>ip地址</returns>
		public static string IntToIp(long ipInt) {
			StringBuilder sb = new StringBuilder();
			sb.Append(ipInt & 0xFF).Append(".");
			sb.Append((ipInt >> 8) & 0xFF).Append(".");
			sb.Append((ipInt >> 16) & 0xFF).Append(".");
			sb.Append((ipInt >> 24) & 0xFF);
			return sb.ToString();
		}

		/// <summary>
		/// Formats each byte as two upper-case hex digits joined by dashes, for example {0x00,
		/// 0x1D, 0xC1} gives 00-1D-C1; an empty array gives an empty string.
		/// </summary>
		public static string byteToMac(byte[] macbyte) {
			string mac = "";
			for (int i = 0; i < macbyte.Length; i++) {
				mac += macbyte[i].ToString("X2");
				if (i != macbyte.Length - 1) {
					mac += "-";
				}
			}
			return mac;
		}

		/// <summary>
		/// Reads the Language element of Config\sys.xml beside the executable and builds the path
		/// Resources\StringResource.&lt;lang&gt;.xaml from it.
		/// </summary>
		private void ChangeLang(){
			XDocument doc = XDocument.Load(AppDomain.CurrentDomain.BaseDirectory + "Config\\sys.xml");
			string lang = doc.Root.Element("Language").Value;
			ResourceDictionary dic = new ResourceDictionary();
			dic.Source =  new Uri(AppDomain.CurrentDomain.BaseDirectory + "Resources\\StringResource." + lang + ".xaml", UriKind.Absolute);

			// Replaces the first merged dictionary only when the control already has one, so
			// ErrorCallback's lookup of MergedDictionaries[0] finds the current language.
			if (Resources.MergedDictionaries.Count > 0)
			{
				Resources.MergedDictionaries[0] = dic;
			}
		}
		
		/// <summary>
		/// Queues an empty action on the dispatcher, so update messages have no visible effect.
		/// </summary>
		private void UpdateCallback(String msg) {

			Dispatcher.BeginInvoke(new Action(() => {

			}));

		}
		//解析返回需要显示的数据
		private void Callback(ref PoeDevMsg myparam ) {
			// A ref parameter cannot be captured by a lambda, so the struct is copied to a local
			// before it is queued to the dispatcher.
			PoeDevMsg param = myparam;
			//处理接收到的信息
			Dispatcher.BeginInvoke(new Action(() => {
				// Results are dropped while no devices are known, and also when no device's name
				// matches the name in the message.
				if (devices.Count <= 0) return;
				// The device name arrives as a fixed-size UTF-8 buffer padded with NULs, which are
				// trimmed before matching.
				string recdevname = System.Text.Encoding.UTF8.GetString(param.DevName).TrimEnd('\0');
				Device rec_Dev = null;
				try {
					// TrimEnd with an empty character array trims trailing whitespace, so a device
					// whose name has trailing spaces still matches the NUL-trimmed name.
					rec_Dev = devices.FirstOrDefault(d => d.GetName().TrimEnd(new char[] { }).Equals(recdevname));
				}catch(Exception e) {
					return ;
				}
				if (rec_Dev == null) {
				}
				else {
					// Only the first Size bytes of the payload are copied, and the switch on
					// StType picks which struct those bytes are unpacked into.
					Byte[] data = new byte[param.Size];
					Array.Copy(param.Data, data, param.Size);
					rec_Dev.DevModel.Name = recdevname;
					
					switch ((QueryType)param.StType) {
						case QueryType.Interfaces:
							RdDanteInterface danteInterface = (RdDanteInterface)DataPack.ToStruct(data, typeof(RdDanteInterface));
							// The secondary-interface details are hidden when the device reports
							// fewer than two interfaces.
							rec_Dev.DevModel.SecVisibility = danteInterface.NumInterface < 2 ? System.Windows.Visibility.Hidden : Visibility.Visible;
							// The reboot indicator is collapsed in mode 0; otherwise it shows when
							// the primary interface, or either interface on a two-interface
							// device, has IsReboot set.
							if (danteInterface.Mode == 0) {
								rec_Dev.DevModel.RebootVisibility = System.Windows.Visibility.Collapsed;
							}
							else {
								if (danteInterface.NumInterface < 2)
									rec_Dev.DevModel.RebootVisibility = danteInterface.DanteNetwork[0].IsReboot == 0 ? Visibility.Collapsed : Visibility.Visible;
								else {
									rec_Dev.DevModel.RebootVisibility = danteInterface.DanteNetwork[0].IsReboot == 0 && danteInterface.DanteNetwork[1].IsReboot == 0 ? Visibility.Collapsed : Visibility.Visible;
								}
							}
							// In mode 0 only interface 0 is read; when its IsReboot is set, a
							// clear 0x02 bit in reboot_flags sets Dhcp1 and the current IP, mask
							// and gateway are shown, otherwise the reboot_ values are shown.
							if (danteInterface.Mode == 0) {
								if (danteInterface.DanteNetwork[0].IsReboot != 0) {
									rec_Dev.DevModel.Dhcp1 = ((danteInterface.DanteNetwork[0].reboot_flags & 0x02) == 0);
									if (rec_Dev.DevModel.Dhcp1) {
										rec_Dev.DevModel.IpAddr = IntToIp(danteInterface.DanteNetwork[0].IP);
										rec_Dev.DevModel.Mac = byteToMac(danteInterface.DanteNetwork[0].Mac);
										rec_Dev.DevModel.Mask = IntToIp(danteInterface.DanteNetwork[0].netmask);
										rec_Dev.DevModel.Gateway = IntToIp(danteInterface.DanteNetwork[0].gateway);
									} else {
										rec_Dev.DevModel.IpAddr = IntToIp(danteInterface.DanteNetwork[0].reboot_ip);
										rec_Dev.DevModel.Mac = byteToMac(danteInterface.DanteNetwork[0].Mac);
										rec_Dev.DevModel.Mask = IntToIp(danteInterface.DanteNetwork[0].reboot_netmask);
										rec_Dev.DevModel.Gateway = IntToIp(danteInterface.DanteNetwork[0].reboot_gateway);
									}
								}
								else {
									rec_Dev.DevModel.IpAddr = IntToIp(danteInterface.DanteNetwork[0].IP);
									rec_Dev.DevModel.Mac = byteToMac(danteInterface.DanteNetwork[0].Mac);
									rec_Dev.DevModel.Mask = IntToIp(danteInterface.DanteNetwork[0].netmask);
									rec_Dev.DevModel.Gateway = IntToIp(danteInterface.DanteNetwork[0].gateway);
									rec_Dev.DevModel.Dhcp1 = ((danteInterface.DanteNetwork[0].Flags & 0x02) == 0);
								}
							}
							else {
								// Outside mode 0 a set IsReboot always shows the reboot_
								// addresses, whatever Dhcp1 becomes; with IsReboot clear the
								// current addresses are shown and Dhcp1 comes from bit 0x02 of
								// Flags.
								if (danteInterface.DanteNetwork[0].IsReboot != 0) {
									rec_Dev.DevModel.Dhcp1 = ((danteInterface.DanteNetwork[0].reboot_flags & 0x02) == 0);
									if (rec_Dev.DevModel.Dhcp1) {
										rec_Dev.DevModel.IpAddr = IntToIp(danteInterface.DanteNetwork[0].reboot_ip);
										rec_Dev.DevModel.Mac = byteToMac(danteInterface.DanteNetwork[0].Mac);
										rec_Dev.DevModel.Mask = IntToIp(danteInterface.DanteNetwork[0].reboot_netmask);
										rec_Dev.DevModel.Gateway = IntToIp(danteInterface.DanteNetwork[0].reboot_gateway);
									} else {
										rec_Dev.DevModel.IpAddr = IntToIp(danteInterface.DanteNetwork[0].reboot_ip);
										rec_Dev.DevModel.Mac = byteToMac(danteInterface.DanteNetwork[0].Mac);
										rec_Dev.DevModel.Mask = IntToIp(danteInterface.DanteNetwork[0].reboot_netmask);
										rec_Dev.DevModel.Gateway = IntToIp(danteInterface.DanteNetwork[0].reboot_gateway);
									}
								}
								else {
									rec_Dev.DevModel.IpAddr = IntToIp(danteInterface.DanteNetwork[0].IP);
									rec_Dev.DevModel.Mac = byteToMac(danteInterface.DanteNetwork[0].Mac);
									rec_Dev.DevModel.Mask = IntToIp(danteInterface.DanteNetwork[0].netmask);
									rec_Dev.DevModel.Gateway = IntToIp(danteInterface.DanteNetwork[0].gateway);
									rec_Dev.DevModel.Dhcp1 = ((danteInterface.DanteNetwork[0].Flags & 0x02) == 0);
								}
								// Interface 1 is read only outside mode 0, with the same rules as
								// interface 0 but filling the second set of fields.
								if (danteInterface.DanteNetwork[1].IsReboot != 0) {
									rec_Dev.DevModel.Dhcp2 = ((danteInterface.DanteNetwork[1].reboot_flags & 0x02) == 0);
									if (rec_Dev.DevModel.Dhcp2) {
										rec_Dev.DevModel.IpAddr2 = IntToIp(danteInterface.DanteNetwork[1].reboot_ip);
										rec_Dev.DevModel.Mac2 = byteToMac(danteInterface.DanteNetwork[1].Mac);
										rec_Dev.DevModel.Mask2 = IntToIp(danteInterface.DanteNetwork[1].reboot_netmask);
										rec_Dev.DevModel.Gateway2 = IntToIp(danteInterface.DanteNetwork[1].reboot_gateway);
									} else {
										rec_Dev.DevModel.IpAddr2 = IntToIp(danteInterface.DanteNetwork[1].reboot_ip);
										rec_Dev.DevModel.Mac2 = byteToMac(danteInterface.DanteNetwork[1].Mac);
										rec_Dev.DevModel.Mask2 = IntToIp(danteInterface.DanteNetwork[1].reboot_netmask);
										rec_Dev.DevModel.Gateway2 = IntToIp(danteInterface.DanteNetwork[1].reboot_gateway);
									}
								}
								else {
									rec_Dev.DevModel.IpAddr2 = IntToIp(danteInterface.DanteNetwork[1].IP);
									rec_Dev.DevModel.Mac2 = byteToMac(danteInterface.DanteNetwork[1].Mac);
									rec_Dev.DevModel.Mask2 = IntToIp(danteInterface.DanteNetwork[1].netmask);
									rec_Dev.DevModel.Gateway2 = IntToIp(danteInterface.DanteNetwork[1].gateway);
									rec_Dev.DevModel.Dhcp2 = ((danteInterface.DanteNetwork[1].Flags & 0x02) == 0);
								}
							}
							
							
							// A link speed of zero leaves PriLink empty, which makes
							// UpdateNetworkInfo send the Interface query again on the next poll;
							// 1000 is shown as 1000Mbps.
							if(danteInterface.DanteNetwork[0].LinkSpeed == 0){
								rec_Dev.SmlDevModel.PriLink=string.Empty;
							}else{
								rec_Dev.SmlDevModel.PriLink=String.Format("{0}Mbps",danteInterface.DanteNetwork[0].LinkSpeed);
							}
							if(danteInterface.DanteNetwork[1].LinkSpeed == 0){
								rec_Dev.SmlDevModel.SecLink=string.Empty;
							}else{
								rec_Dev.SmlDevModel.SecLink=String.Format("{0}Mbps",danteInterface.DanteNetwork[1].LinkSpeed);
							}
							// The summary model always takes the current IP fields, even when the
							// detailed model above shows the reboot_ addresses.
							rec_Dev.SmlDevModel.PriIpAddr=IntToIp(danteInterface.DanteNetwork[0].IP);
							rec_Dev.SmlDevModel.SecIpAddr=IntToIp(danteInterface.DanteNetwork[1].IP);
							rec_Dev.SmlDevModel.SecVisibility= danteInterface.NumInterface < 2 ? Visibility.Hidden : Visibility.Visible;
							
							
							break;
						case QueryType.Ifstats:
							DanteIfstats danteIfstats = (DanteIfstats)DataPack.ToStruct(data, typeof(DanteIfstats));
							// Multiplying by 8 and shifting right by 10 turns the utilisation into
							// kilobits, for example TxUtil 12800 gives 102400 >> 10 = 100 Kbps.
							rec_Dev.DevModel.Txs1 = string.Format("{0} Kbps   Errors: {1}", (danteIfstats.DtIfstats[0].TxUtil * 8) >> 10, danteIfstats.DtIfstats[0].TxErrors);
							rec_Dev.DevModel.Rxs1 = string.Format("{0} Kbps   Errors: {1}", (danteIfstats.DtIfstats[0].RxUtil * 8) >> 10, danteIfstats.DtIfstats[0].RxErrors);
							rec_Dev.DevModel.Txs2 = string.Format("{0} Kbps   Errors: {1}", (danteIfstats.DtIfstats[1].TxUtil * 8) >> 10, danteIfstats.DtIfstats[1].TxErrors);
							rec_Dev.DevModel.Rxs2 = string.Format("{0} Kbps   Errors: {1}", (danteIfstats.DtIfstats[1].RxUtil * 8) >> 10, danteIfstats.DtIfstats[1].RxErrors);
							break;
						case QueryType.Manf:
							ManufacturerInfo manufacturerInfo = (ManufacturerInfo)DataPack.ToStruct(data, typeof(ManufacturerInfo));
							// Each manufacturer string is a NUL-padded UTF-8 buffer, decoded and
							// trimmed the same way as the device name.
							rec_Dev.DevModel.ModelName = System.Text.Encoding.UTF8.GetString(manufacturerInfo.ModelName).TrimEnd('\0');
							rec_Dev.DevModel.ManufacturerMame = System.Text.Encoding.UTF8.GetString(manufacturerInfo.ManufacturerMame).TrimEnd('\0');
							rec_Dev.DevModel.ModelVersion = System.Text.Encoding.UTF8.GetString(manufacturerInfo.ModelVersion).TrimEnd('\0');
							rec_Dev.DevModel.FirmwareVersion = System.Text.Encoding.UTF8.GetString(manufacturerInfo.FirmwareVersion).TrimEnd('\0');
							rec_Dev.DevModel.SoftwareVersion = System.Text.Encoding.UTF8.GetString(manufacturerInfo.SoftwareVersion).TrimEnd('\0');
							break;
						case QueryType.Version:
							DanteVersion danteVersion = (DanteVersion)DataPack.ToStruct(data, typeof(DanteVersion));
							rec_Dev.DevModel.DanteModelName = System.Text.Encoding.UTF8.GetString(danteVersion.DanteModelName).TrimEnd('\0');
							break;
						case QueryType.Encoding:
							DanteEncoding encoding = (DanteEncoding)DataPack.ToStruct(data, typeof(DanteEncoding));
							// The list is rebuilt on each reply; the first four entries are
							// labelled PCM and any later ones RAW, so a rate of 24 at index 0
							// shows as PCM24.
							rec_Dev.DevModel.Encrates.Clear();
							for (int c = 0; c < encoding.AvailCount; c++) {
								if (c < 4)
									rec_Dev.DevModel.Encrates.Add(c, "PCM" + encoding.rate[c].ToString());
								else
									rec_Dev.DevModel.Encrates.Add(c, "RAW" + encoding.rate[c].ToString());

							}
							// CurEncrate is the index of CurrentValue within the rate array; when
							// the value is absent, IndexOf returns -1 and the previous selection
							// is kept.
							int e_temp = Array.IndexOf(encoding.rate, encoding.CurrentValue);
							if (e_temp >= 0) rec_Dev.DevModel.CurEncrate = e_temp;
							break;
						case QueryType.Samplerate: {
								DanteSamplerate samplerate = (DanteSamplerate)DataPack.ToStruct(data, typeof(DanteSamplerate));
								rec_Dev.DevModel.Samplerates.Clear();
								for (int d = 0; d < samplerate.AvailCount; d++) {
									// A count past the array length leaves the list empty rather
									// than reading past the end.
									if (samplerate.AvailCount > samplerate.Samplerate.Length) {
										break;
									}
									rec_Dev.DevModel.Samplerates.Add(d, samplerate.Samplerate[d].ToString());
								}

								// As with encodings, the current sample rate selects its index in
								// the list and is left unchanged when the value is not in the
								// array.
								int s_temp = Array.IndexOf(samplerate.Samplerate, samplerate.CurrentValue);
								if (s_temp >= 0) rec_Dev.DevModel.CurSamplerate = s_temp;
								break;
							}
						case QueryType.Clock:
							DanteClockStatus danteClockStatus = (DanteClockStatus)DataPack.ToStruct(data, typeof(DanteClockStatus));
							// Any nonzero ClockPreferred marks the device as preferred master; the
							// two state strings fill both the detailed and the summary models.
							rec_Dev.DevModel.IsPreMaster = danteClockStatus.ClockPreferred != 0;
							rec_Dev.DevModel.ClockPri = "Primary: " + System.Text.Encoding.UTF8.GetString(danteClockStatus.State1).TrimEnd('\0');
							rec_Dev.DevModel.ClockSec = "Secondary: " + System.Text.Encoding.UTF8.GetString(danteClockStatus.State2).TrimEnd('\0');
							//update sml
							rec_Dev.SmlDevModel.PriClock1=System.Text.Encoding.UTF8.GetString(danteClockStatus.State1).TrimEnd('\0');
							rec_Dev.SmlDevModel.SecClock1=System.Text.Encoding.UTF8.GetString(danteClockStatus.State2).TrimEnd('\0');
							break;
						default:
							break;
					}


				}
			}));
		}


		/// <summary>
		/// Every repaint, whether from InvalidateVisual or from layout, ends up here, and all
		/// hit-test rectangles are refreshed as a side effect of drawing.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);

			DrawRouteControl(drawingContext);
		}

		/// <summary>
		/// Tests only one axis against a half-open span, so val equal to the left or top edge is
		/// inside and val equal to the right or bottom edge is outside; hover highlighting uses
		/// this to light a whole row or column.
		/// </summary>
		bool IsContain(Rect rect, bool isX, double val) {
			if (isX) {
				return val >= rect.X && val < rect.X+rect.Width;
			} else {
				return val >= rect.Y && val < rect.Y+rect.Height;
			}
		}



		/// <summary>
		/// Lays out the cells row by row and stores RouteRect and MainRect on each RouteControl,
		/// which the hover drawing and the mouse handlers rely on.
		/// </summary>
		private void DrawRoute(DrawingContext drawingContext) {
			// Recomputing sizes and scroll offsets first means startX and startY always match the
			// current scrollbar values before any cell is placed.
			UserControl1_SizeChanged(null, null);

			int xvar = 0;
			int yvar = 0;
			for (int l = 0; l < routeControls.Count; l++) {
				xvar = 0;
				for (int p = 0; p < routeControls[l].Count; p++) {
					// A cell expanded both ways spans a header cell plus one cell per channel, for
					// example ColNum 4 and RowNum 2 give 75 by 45 pixels; otherwise it is a single
					// 14-pixel cell.
					int width = routeControls[l][p].IsHtlExpand && routeControls[l][p].IsVtlExpand
								? (routeControls[l][p].ColNum + 1) * (len + lpadding)
								: len;
					int height = routeControls[l][p].IsHtlExpand && routeControls[l][p].IsVtlExpand
								? (routeControls[l][p].RowNum + 1) * (len + lpadding)
								: len;

					// Column p starts p pitches plus p gaps right of startX, plus the widths
					// already taken by expanded columns to its left; for example p = 2 with
					// nothing expanded gives startX + 30 + 8.
					int x = startX + (p * (len + lpadding)) + xvar + wpadding * p;
					int y = startY + (l * (len + lpadding)) + yvar + hpadding * l;

					Rect rect = new Rect(x, y, width, height);
					Rect rect2 = new Rect(x, y, len, len);


					// Space for column p is reserved when that column is horizontally expanded in
					// any row, so every row keeps the same column offsets even where its own cell
					// is collapsed.
					if (routeControls.Select(d => d[p]).Any(c => c.IsHtlExpand)) {
						xvar += routeControls[l][p].ColNum * (len + lpadding);
					}
					routeControls[l][p].RouteRect = rect;
					routeControls[l][p].MainRect = rect2;

					drawingContext.DrawRectangle(null, pen, rect);

					// Remembers the header cell under the pointer so MouseMove can skip redrawing
					// while the pointer stays inside it.
					if (rect2.Contains(_movePoint)) {
						curRect = rect2;
					}

					// Connected crosspoints are drawn one pitch right and down from the header
					// cell, so channel indices i and k map to the first row and column after it.
					if (routeControls[l][p].IsHtlExpand && routeControls[l][p].IsVtlExpand) {
						for (int i = 0; i < routeControls[l][p].IsConnects.Count; i++) {
							for (int k = 0; k < routeControls[l][p].IsConnects[i].Count; k++) {
								if (routeControls[l][p].IsConnects[i][k]) {
									Rect r = new Rect(x + (k + 1) * (len + lpadding), y + (i + 1) * (len + lpadding), len, len);
									if (routeImage != null) drawingContext.DrawImage(routeImage, r);
								}
							}
						}
					}

					// The expand box is inset 2 pixels, giving a 10-by-10 square inside the
					// 14-pixel cell; a minus sign marks a cell expanded both ways and a plus sign
					// any other state.
					Rect in1 = new Rect(rect2.X + 2, rect2.Y + 2, rect2.Width - 4, rect2.Height - 4);


					// Cells whose receiver and transmitter are the same device get their channel
					// area filled grey, and MouseDown ignores clicks on their crosspoints.
					if (routeControls[l][p].IsSameDevice && routeControls[l][p].IsHtlExpand && routeControls[l][p].IsVtlExpand) {
						drawingContext.DrawRectangle(new SolidColorBrush(Color.FromArgb(255, 120, 120, 120)), null, new Rect(rect.X + len, rect.Y + len, rect.Width - len, rect.Height - len));
					}

					drawingContext.DrawRectangle(null, blackPen, in1);
					if (routeControls[l][p].IsHtlExpand && routeControls[l][p].IsVtlExpand) {
						drawingContext.DrawLine(blackPen, new Point(in1.X + 2, in1.Y + (in1.Height / 2)), new Point(in1.Right - 2, in1.Y + (in1.Height / 2)));
					} else {
						drawingContext.DrawLine(blackPen, new Point(in1.X + 2, in1.Y + (in1.Height / 2)), new Point(in1.Right - 2, in1.Y + (in1.Height / 2)));
						drawingContext.DrawLine(blackPen, new Point(in1.X + (in1.Width / 2), in1.Y + 2), new Point(in1.X + (in1.Width / 2), in1.Bottom - 2));
					}
				}
				// A row grows by its receiver's channel count when any cell in it is vertically
				// expanded; every cell in a row shares that receiver, so RowNum of the first cell
				// serves for all.
				if (routeControls[l].Exists(d => d.IsVtlExpand)) {
					yvar += routeControls[l][0].RowNum * (len + lpadding);
				}
			}

		}

		/// <summary>
		/// Draws translucent hover highlights over cells, choosing one of four cases by the cell's
		/// own expansion flags and by whether its row and column are expanded elsewhere; a cell
		/// matching none of the cases is not highlighted.
		/// </summary>
		private void DrawOverButton(DrawingContext drawingContext) {

			for (int l = 0; l < routeControls.Count; l++) {
				for (int p = 0; p < routeControls[l].Count; p++) {

					bool colExpanded = false;
					bool rowExpanded = false;
					// colExpanded is set when this column is expanded in any row, and rowExpanded
					// when this row is expanded in any column. Together they tell whether the cell
					// sits inside an expanded band even when it is itself collapsed.
					if (routeControls.Select(d => d[p]).Any(c => c.IsHtlExpand)) {
						colExpanded = true;
					}
					if (routeControls[l].Exists(d => d.IsVtlExpand)) {
						rowExpanded = true;
					}
					// Fully collapsed case: a cell is lit when the pointer's X lies in its column
					// span and again when its Y lies in its row span, giving a crosshair through
					// the pointer, with the crossing cell painted twice.
					if (!routeControls[l][p].IsHtlExpand && !routeControls[l][p].IsVtlExpand && !colExpanded && !rowExpanded) {
						//当前是收缩的
						if (IsContain(routeControls[l][p].MainRect, true, _movePoint.X)) {
							//整行高亮显示
							drawingContext.DrawRectangle(overBrush, null, routeControls[l][p].MainRect);
						}
						if (IsContain(routeControls[l][p].MainRect, false, _movePoint.Y)) {
							//整列高亮显示
							drawingContext.DrawRectangle(overBrush, null, routeControls[l][p].MainRect);
						}
					} else if ((routeControls[l][p].IsHtlExpand && routeControls[l][p].IsVtlExpand) || (colExpanded && rowExpanded)) {
						// Inside a block expanded both ways, the column and row under the pointer
						// are lit across the whole block; when the cell's row and column are both
						// expanded elsewhere, the block is rebuilt from MainRect and the channel
						// counts.
						Rect rect3 = colExpanded && rowExpanded ? new Rect(routeControls[l][p].MainRect.X, routeControls[l][p].MainRect.Y, (routeControls[l][p].ColNum + 1) * (len + lpadding), (routeControls[l][p].RowNum + 1) * (len + lpadding)) : routeControls[l][p].RouteRect;
						if (IsContain(rect3, true, _movePoint.X)) {		//x展开位置的在矩形范围内
							// Column index within the block, counting the header column as 0; for
							// example a pointer 40 pixels right of the block's left edge gives 40
							// / 15 = 2.
							int lie = (int)(_movePoint.X - (rect3.X)) / (len + lpadding);
							for (int c = 0; c < routeControls[l][p].RowNum + 1; c++) {
								Rect rect4 = new Rect(rect3.X + (len + lpadding) * lie, rect3.Y + (len + lpadding) * c, len, len);
								drawingContext.DrawRectangle(overBrush, null, rect4);

							}

						}

						if (IsContain(rect3, false, _movePoint.Y)) {
							int hang = (int)(_movePoint.Y - rect3.Y) / (len + lpadding);
							for (int c = 0; c < routeControls[l][p].ColNum + 1; c++) {
								Rect rect4 = new Rect(rect3.X + (len + lpadding) * c, rect3.Y + (len + lpadding) * hang, len, len);

								drawingContext.DrawRectangle(overBrush, null, rect4);
							}
						}
					} else if (routeControls[l][p].IsHtlExpand && !routeControls[l][p].IsVtlExpand) {
						// Only horizontally expanded: a pointer in the strip's row lights the
						// whole one-cell-high strip, and a pointer in its horizontal span lights
						// just the cell under it.
						Rect rect3 = new Rect(routeControls[l][p].MainRect.X, routeControls[l][p].MainRect.Y, (routeControls[l][p].ColNum + 1) * (len + lpadding), len);
						if (IsContain(rect3, false, _movePoint.Y)) {
							for (int c = 0; c < routeControls[l][p].ColNum + 1; c++) {
								Rect rect4 = new Rect(rect3.X + (len + lpadding) * c, rect3.Y, len, len);
								drawingContext.DrawRectangle(overBrush, null, rect4);
							}

						}
						if (IsContain(rect3, true, _movePoint.X)) {		//x展开位置的在矩形范围内
							int tep = (int)(_movePoint.X - (routeControls[l][p].RouteRect.X)) / (len + lpadding);
							Rect rect4 = new Rect(rect3.X + (len + lpadding) * tep, rect3.Y, len, len);
							drawingContext.DrawRectangle(overBrush, null, rect4);
						}
					} else if (!routeControls[l][p].IsHtlExpand && routeControls[l][p].IsVtlExpand) {
						// Only vertically expanded: the mirror image of the case above, with a
						// one-cell-wide strip running downwards.
						Rect rect3 = new Rect(routeControls[l][p].MainRect.X, routeControls[l][p].MainRect.Y, len, (routeControls[l][p].RowNum + 1) * (len + lpadding));
						if (IsContain(rect3, true, _movePoint.X)) {
							for (int c = 0; c < routeControls[l][p].RowNum + 1; c++) {
								Rect rect4 = new Rect(rect3.X, rect3.Y + (len + lpadding) * c, len, len);
								drawingContext.DrawRectangle(overBrush, null, rect4);
							}

						}
						if (IsContain(rect3, false, _movePoint.Y)) {
							int tep = (int)(_movePoint.Y - (routeControls[l][p].RouteRect.Y)) / (len + lpadding);
							Rect rect4 = new Rect(rect3.X, rect3.Y + (len + lpadding) * tep, len, len);
							drawingContext.DrawRectangle(overBrush, null, rect4);
						}
					}

				}
			}

		}

		/// <summary>
		/// Draws receiver names down the left band and transmitter names across the top, storing
		/// each entry's MainRect and NameRect for the click and double-click handlers.
		/// </summary>
		private void DrawDevices(DrawingContext drawingContext) {
			int startxvar = (int)(isDevPnlExpand ? devicePnlWidth : foldWidth);
			int xvar = 0;
			int yvar = 0;
			// Clamped so a control shorter than startY draws a zero-height background instead of
			// passing a negative height to Rect.
			double actualy = this.ActualHeight - startY >= 0 ? this.ActualHeight - startY : 0;
			Rect nRect = new Rect(startxvar, startY, 200, actualy);

			drawingContext.DrawRectangle(backBrush2, null, nRect);

			//横方向设备名
			for (int t = 0; t < rDeviceControls.Count; t++) {
				// Receiver channel names use the same row formula as DrawRoute, one pitch below
				// the device row per channel, so each name lines up with its grid row.
				if (rDeviceControls[t].IsExpand) {
					for (int n = 0; n < rDeviceControls[t].ChnNum; n++) {
						Rect nameRect = new Rect(startxvar + wpadding + len, startY + (t * (len + lpadding)) + yvar + hpadding * t + ((n + 1) * (len + lpadding)), namelen, len);
						if (IsContain(nameRect, false, _movePoint.Y)) {
							drawingContext.DrawRectangle(overBrush, null, nameRect);
						} else {
							drawingContext.DrawRectangle(backBrush, null, nameRect);
						}

						FormattedText formattedText2 = new FormattedText(rDeviceControls[t].ChnNames[n], System.Globalization.CultureInfo.GetCultureInfo("zh-cn"), FlowDirection.LeftToRight,
						   new Typeface("Arial"), 10, Brushes.Black);

						drawingContext.DrawText(formattedText2, new Point(nameRect.X + testPadding, nameRect.Y));
					}
				}

				// MainRect is the expand button at the left edge and NameRect the name box beside
				// it; both move with startY, so scrolling shifts them with the grid.
				Rect mainRect = new Rect(startxvar, startY + (t * (len + lpadding)) + yvar + hpadding * t, len, len);
				rDeviceControls[t].MainRect = mainRect;

				Rect nameRect2 = new Rect(startxvar + wpadding + len, startY + (t * (len + lpadding)) + yvar + hpadding * t, namelen, len);
				rDeviceControls[t].NameRect = nameRect2;

				Rect testRect = new Rect(mainRect.X + 2, mainRect.Y + 2, mainRect.Width - 4, mainRect.Height - 4);
				drawingContext.DrawRectangle(null, blackPen, testRect);

				if (rDeviceControls[t].IsExpand) {
					drawingContext.DrawLine(blackPen, new Point(testRect.X + 2, testRect.Y + (testRect.Height / 2)), new Point(testRect.Right - 2, testRect.Y + (testRect.Height / 2)));
				} else {
					drawingContext.DrawLine(blackPen, new Point(testRect.X + 2, testRect.Y + (testRect.Height / 2)), new Point(testRect.Right - 2, testRect.Y + (testRect.Height / 2)));

					drawingContext.DrawLine(blackPen, new Point(testRect.X + (testRect.Width / 2), testRect.Y + 2), new Point(testRect.X + (testRect.Width / 2), testRect.Bottom - 2));
				}

				// Name boxes whose row span contains the pointer are highlighted, matching the row
				// highlight drawn in the grid.
				if (IsContain(nameRect2, false, _movePoint.Y)) {
					drawingContext.DrawRectangle(overBrush, null, nameRect2);
				} else {
					drawingContext.DrawRectangle(backBrush, null, nameRect2);
				}
				FormattedText formattedText = new FormattedText(rDeviceControls[t].DeviceName, System.Globalization.CultureInfo.GetCultureInfo("zh-cn"), FlowDirection.LeftToRight,
						   new Typeface("Arial"), 10, Brushes.Black);
				drawingContext.DrawText(formattedText, new Point(nameRect2.X, nameRect2.Y));


				if (rDeviceControls[t].IsExpand) {
					yvar += rDeviceControls[t].ChnNum * (len + lpadding);

				}
			}

			//纵向设备名
			int yvar2 = 0;
			// Transmitter entries start at y = 0 and share the grid's column formula, so each name
			// sits above its column and expanded transmitters push later columns right by their
			// channel count.
			for (int t = 0; t < tDeviceControls.Count; t++) {
				if (tDeviceControls[t].IsExpand) {
					for (int n = 0; n < tDeviceControls[t].ChnNum; n++) {

						Rect nameRect = new Rect(startX + t * (len + lpadding) + xvar + wpadding * t + ((n + 1) * (len + lpadding)), yvar2 + len + hpadding, len, namelen);
						if (IsContain(nameRect, true, _movePoint.X)) {
							drawingContext.DrawRectangle(overBrush, null, nameRect);
						} else {
							drawingContext.DrawRectangle(backBrush, null, nameRect);
						}

						FormattedText formattedText = new FormattedText(tDeviceControls[t].ChnNames[n], System.Globalization.CultureInfo.GetCultureInfo("zh-cn"), FlowDirection.LeftToRight,
						   new Typeface("Arial"), 10, Brushes.Black);
						// Rotating 90 degrees around a point near the box turns the text to run
						// downwards in the narrow column; Pop restores the transform before the
						// next entry.
						drawingContext.PushTransform(new RotateTransform(90, nameRect.X - testPadding, nameRect.Y));
						drawingContext.DrawText(formattedText, new Point(nameRect.X, nameRect.Y - len - testPadding));
						drawingContext.Pop();

					}
				}



				Rect mainRect = new Rect(startX + t * (len + lpadding) + xvar + wpadding * t, yvar2, len, len);
				tDeviceControls[t].MainRect = mainRect;

				Rect nameRect2 = new Rect(startX + t * (len + lpadding) + xvar + hpadding * t, yvar2 + len + hpadding, len, namelen);
				tDeviceControls[t].NameRect = nameRect2;

				Rect testRect = new Rect(mainRect.X + 2, mainRect.Y + 2, mainRect.Width - 4, mainRect.Height - 4);
				drawingContext.DrawRectangle(null, blackPen, testRect);

				if (tDeviceControls[t].IsExpand) {
					drawingContext.DrawLine(blackPen, new Point(testRect.X + 2, testRect.Y + (testRect.Height / 2)), new Point(testRect.Right - 2, testRect.Y + (testRect.Height / 2)));
				} else {
					drawingContext.DrawLine(blackPen, new Point(testRect.X + 2, testRect.Y + (testRect.Height / 2)), new Point(testRect.Right - 2, testRect.Y + (testRect.Height / 2)));

					drawingContext.DrawLine(blackPen, new Point(testRect.X + (testRect.Width / 2), testRect.Y + 2), new Point(testRect.X + (testRect.Width / 2), testRect.Bottom - 2));
				}


				if (IsContain(nameRect2, true, _movePoint.X)) {
					drawingContext.DrawRectangle(overBrush, null, nameRect2);
				} else {
					drawingContext.DrawRectangle(backBrush, null, nameRect2);
				}

				FormattedText formattedText2 = new FormattedText(tDeviceControls[t].DeviceName, System.Globalization.CultureInfo.GetCultureInfo("zh-cn"), FlowDirection.LeftToRight,
						   new Typeface("Arial"), 10, Brushes.Black);
				drawingContext.PushTransform(new RotateTransform(90, nameRect2.X, nameRect2.Y));
				drawingContext.DrawText(formattedText2, new Point(nameRect2.X, nameRect2.Y - len));
				drawingContext.Pop();
				if (tDeviceControls[t].IsExpand) {
					xvar += tDeviceControls[t].ChnNum * (len + lpadding);

				}
			}
		}

		/// <summary>
		/// Computes the full content size: 214 + 14 around the entries, plus one pitch and one gap
		/// per device, plus one pitch per channel of each expanded device.
		/// </summary>
		private void GetWidthAndHeight() {
			width1 = 0;
			height1 = 0;
			double width2 = 0;
			double height2 = 0;
			for (int k = 0; k < tDeviceControls.Count; k++) {
				if (tDeviceControls[k].IsExpand)
					width2 += tDeviceControls[k].ChnNum * (len + lpadding);
			}
			// For example three transmitters with one expanded to 8 channels give width2 = 120 and
			// width1 = 214 + 45 + 120 + 12 + 14 = 405.
			width1 = 214 + tDeviceControls.Count * (len + lpadding) + width2 + wpadding * tDeviceControls.Count + 14;

			for (int k = 0; k < rDeviceControls.Count; k++) {
				if (rDeviceControls[k].IsExpand)
					height2 += rDeviceControls[k].ChnNum * (len + lpadding);
			}
			height1 = 214 + rDeviceControls.Count * (len + lpadding) + height2 + hpadding * rDeviceControls.Count + 14;
		}

		/// <summary>
		///     绘制左上角矩形，以及左侧和上侧的样本矩形
		/// </summary>
		/// <param name="drawingContext"></param>
		private void DrawRect(DrawingContext drawingContext) {
			double width = this.isDevPnlExpand ? this.devicePnlWidth : foldWidth;
			// The three white rectangles are painted after the grid, so cells scrolled into the
			// header or left bands are hidden behind them before names are drawn on top.
			Rect rect = new Rect(0 + width, 0, namelen + padding, namelen + padding);
			double actualWid = this.ActualWidth - (namelen + padding) >= 0 ? this.ActualWidth - (namelen + padding) : 0;
			Rect rect2 = new Rect(namelen + padding + width, 0, actualWid, namelen + padding);
			double actualHeight = this.ActualHeight - (namelen + padding) >= 0 ? this.ActualHeight - (namelen + padding) : 0;
			Rect rect3 = new Rect(0 + width, namelen + padding, namelen + padding, actualHeight);
			drawingContext.DrawRectangle(backBrush2, null, rect);
			drawingContext.DrawRectangle(backBrush2, null, rect2);
			drawingContext.DrawRectangle(backBrush2, null, rect3);
		}
		/// <summary>
		///     描述整个控件的绘制过程
		/// </summary>
		/// <param name="drawingContext"></param>
		void DrawRouteControl(DrawingContext drawingContext) {
			// The order matters: grid first, then the masking bands, then names, then hover
			// highlights, so each layer is drawn over the one before it.
			_movePoint = Mouse.GetPosition(this);
			DrawRoute(drawingContext);
			DrawRect(drawingContext);
			DrawDevices(drawingContext);
			DrawOverButton(drawingContext);
		}


		/// <summary>
		/// Initialised as a field so that Init, called from the constructor, can attach
		/// Devices_CollectionChanged to this instance.
		/// </summary>
		private ObservableCollection<Device> devices = new ObservableCollection<Device>();
		/// <summary>
		/// 添加或者移除设备时，通过此处的设备数量变化执行添加移除操作
		/// </summary>
		public ObservableCollection<Device> Devices {
			get { return devices; }
			set { devices = value; }
		}



		#region Methods

		/// <summary>
		/// Loads the check-mark image drawn in connected crosspoints from the Images folder of the
		/// application base directory and wires the collection and mouse handlers.
		/// </summary>
		private void Init() {
			routeImage = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"Images\greencheck.png", UriKind.Absolute));
			Devices.CollectionChanged += Devices_CollectionChanged;
			MouseDown += DanteRouteControl_MouseDown;
			MouseDoubleClick += UserControl1_MouseDoubleClick;
			PreviewMouseMove += DanteRouteControl_MouseMove;

			// This DispatcherTimer constructor starts the timer at once, so polling begins three
			// seconds after construction, at Background priority on this control's dispatcher.
			timer_ = new DispatcherTimer(new TimeSpan(0, 0, 3), DispatcherPriority.Background, UpdateNetwork, Dispatcher);
		}


		/// <summary>
		/// 通过鼠标位置索引设备
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		private int GetDeviceControlIndex(Point point) {
			// Receiver names are searched before transmitter names and both lists share the device
			// order, so the returned index points into devices either way; -1 means no name box
			// was hit.
			int index = -1;
			//先查找是否是左侧设备名
			for (int i = 0; i < rDeviceControls.Count; i++) {
				if (rDeviceControls[i].NameRect.Contains(point)) {
					return i;
				}
			}

			//再查找是否是顶部的设备名
			for (int i = 0; i < tDeviceControls.Count; i++) {
				if (tDeviceControls[i].NameRect.Contains(point)) {
					return i;
				}
			}

			return index;
		}

		#region 设备管理对话框
		private void UserControl1_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
			Point point = e.GetPosition(this);
			int index = GetDeviceControlIndex(point);
			if (index >= 0) {
				// Opens a modal device dialog for the device whose receiver or transmitter name
				// was double-clicked.
				DeviceView dlg = new DeviceView(devices[index]);
				dlg.ShowDialog();
			}
		}
		#endregion

		/// <summary>
		/// Repaints only when the pointer leaves the last header cell found by DrawRoute, and
		/// refreshes the crosspoint tooltip on every move.
		/// </summary>
		private void DanteRouteControl_MouseMove(object sender, MouseEventArgs e) {
			_movePoint = e.GetPosition(this);
			if (!curRect.Contains(_movePoint)) {
				InvalidateVisual();
			}
			GetConnectBase(_movePoint);
		}

		/// <summary>
		/// Runs every three seconds on the UI thread: refreshes the Network's device list,
		/// reconciles devices with it by name, then refreshes channel names, connections and
		/// missing network info in that order.
		/// </summary>
		private void UpdateNetwork(object sender, EventArgs e) {
			Console.WriteLine(string.Format("ActualHeight==={0},Height==={1},Width={2},ActualWidth==={3}", ActualHeight, Height, Width, ActualWidth));
			NetWorkInstance.RetrieveDevices();
			ObservableCollection<Device> adds;
			ObservableCollection<Device> dels;
			// UpdateTo compares devices by GetName, so a device reappearing under the same name is
			// not added twice; adds and dels come back through out parameters.
			bool changed = WpfUtil.UpdateTo<Device>(NetWorkInstance.Devices, devices, out adds, out dels, new WpfUtil.Equals<Device, Device>((s, d) => s.GetName() == d.GetName()));
			if (changed) {
				Console.WriteLine(string.Format("cs UpdateNetwork cout==={0}", devices.Count));
				Console.WriteLine(string.Format("cs UpdateNetwork dels==={0}", dels.Count));
				Console.WriteLine(string.Format("cs UpdateNetwork adds==={0}", adds.Count));
			}
			// Removals are applied before additions, so the matrix shrinks before it grows and row
			// and column indices stay aligned with devices.
			foreach (Device dev in dels) DelDevice(dev);
			foreach (Device dev in adds) AddDevice(dev);
			UpdateChnName();
			// Connection states are refreshed only when RetrieveConnects returns true.
			if (NetWorkInstance.RetrieveConnects()) SetConnects();
			UpdateNetworkInfo();
		}

		/// <summary>
		/// Each cell first rebuilds its grids if its channel counts changed and then reloads its
		/// connection flags, so UpdateConnect never reads a grid sized for old counts.
		/// </summary>
		private void SetConnects() {
			for (int i = 0; i < routeControls.Count; i++) {
				for (int j = 0; j < routeControls[i].Count; j++) {
					routeControls[i][j].UpdateChannel();
					routeControls[i][j].UpdateConnect();
				}
			}
			InvalidateVisual();
		}

		/// <summary>
		/// Device names are refreshed before the name entries, which read channel data from those
		/// devices.
		/// </summary>
		private void UpdateChnName() {
			foreach (Device d in devices) {
				d.UpdateName();
			}
			foreach (DeviceControl rc in rDeviceControls) {
				rc.UpdateName();
			}
			foreach (DeviceControl tc in tDeviceControls) {
				tc.UpdateName();
			}
		}

		/// <summary>
		/// Repeats the Interface query while a device has no primary IP or link speed, and the
		/// Clock query while it has no primary clock state, so answers that never arrived are
		/// requested again on each poll.
		/// </summary>
		private void UpdateNetworkInfo() {
			foreach (Device d in devices) {
				if (string.IsNullOrEmpty(d.SmlDevModel.PriIpAddr) || string.IsNullOrEmpty(d.SmlDevModel.PriLink)) {
					Console.WriteLine("UpdateNetworkInfo device=" + d.GetName() + " network again");
					d.DevModel.SendCmd(DanteDllHelper.QueryCmdType.Interface);
				}
				if (string.IsNullOrEmpty(d.SmlDevModel.PriClock1)) {
					Console.WriteLine("UpdateNetworkInfo device=" + d.GetName() + " clock again");
					d.DevModel.SendCmd(DanteDllHelper.QueryCmdType.Clock);
				}
			}
		}

		/// <summary>
		/// A null device is ignored; the Add raises Devices_CollectionChanged, which builds the new
		/// row and column before the three queries are sent.
		/// </summary>
		private void AddDevice(Device device) {
			if (device == null) return;
			devices.Add(device);
			DanteDeviceViewModels.Add(new DanteDeviceViewModel(device.SmlDevModel));
			device.DevModel.SendCmd(DanteDllHelper.QueryCmdType.Clock);
			device.DevModel.SendCmd(DanteDllHelper.QueryCmdType.Interface);
			device.DevModel.SendCmd(DanteDllHelper.QueryCmdType.Srate);
		}

		/// <summary>
		/// Removing the device from devices raises Devices_CollectionChanged, which drops its row,
		/// column and name entries at the same index.
		/// </summary>
		private bool DelDevice(Device device) {
			DanteDeviceViewModel model = DanteDeviceViewModels.First(d => d.DanteDevModel.DanteDevice.Equals(device));
			if (model != null) DanteDeviceViewModels.Remove(model);
			devices.Remove(device);
			return true;
		}

		/// <summary>
		/// 获取路由条目的信息
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		private void GetConnectBase(Point point) {
			// Finds the crosspoint under the pointer and sets the popup text to receiver channel
			// at receiver device, an arrow, and transmitter channel at transmitter device;
			// anywhere else the text is cleared.
			bool isExist = false;
			string str = "";
			for (int i = 0; i < routeControls.Count; i++) {
				for (int j = 0; j < routeControls[i].Count; j++) {
					Rect rect = routeControls[i][j].RouteRect;
					if (rect.Contains(point)) {
						// One is subtracted so the header row and column of an expanded cell give
						// -1; for example a pointer 40 pixels below the cell top gives 40 / 15 - 1
						// = 1, the second channel.
						int hang = (int)(point.Y - rect.Y) / (len + lpadding) - 1;
						int lie = (int)(point.X - rect.X) / (len + lpadding) - 1;
						if (hang >= 0 && lie >= 0) {
							// Closing and reopening the popup makes it show afresh on every move.
							pop1.IsOpen = false;
							pop1.IsOpen = true;
							// The text is set only when both indices fall inside the channel name
							// lists; otherwise the popup shows an empty string.
							if (hang < rDeviceControls[i].ChnNames.Count && lie < tDeviceControls[j].ChnNames.Count) {
								str = rDeviceControls[i].ChnNames[hang] + "@" + rDeviceControls[i].DeviceName + " <- " + tDeviceControls[j].ChnNames[lie] + "@" + tDeviceControls[j].DeviceName;
							}
							txt.Text = str;
							isExist = true;
							break;
						}
					}

				}
			}

			if (!isExist) {
				pop1.IsOpen = false;
				pop1.IsOpen = true;
				str = "";
				txt.Text = str;
			}
		}
		/// <summary>
		///     描述鼠标按下后的行为，如果是在添加连接按钮上，则添加连接，如果在展开/折叠按钮上，则展开/折叠
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DanteRouteControl_MouseDown(object sender, MouseButtonEventArgs e) {
			// Hit-tests in order: cell expand buttons, crosspoints inside expanded cells, receiver
			// expand buttons, transmitter expand buttons; the first hit is handled and the control
			// repaints.
			_curPoint = e.GetPosition(this);
			for (int i = 0; i < routeControls.Count; i++) {
				for (int j = 0; j < routeControls[i].Count; j++) {

					if (routeControls[i][j].MainRect.Contains(_curPoint)) {

						// A cell expanded both ways or neither way flips both flags; a cell
						// expanded on only one axis becomes fully expanded.
						bool ishv = (routeControls[i][j].IsVtlExpand && routeControls[i][j].IsHtlExpand) || (!routeControls[i][j].IsVtlExpand && !routeControls[i][j].IsHtlExpand);
						if (ishv) {
							routeControls[i][j].IsHtlExpand = !routeControls[i][j].IsHtlExpand;
							routeControls[i][j].IsVtlExpand = !routeControls[i][j].IsVtlExpand;
						} else {
							routeControls[i][j].IsHtlExpand = true;
							routeControls[i][j].IsVtlExpand = true;
						}
						bool ishtlhv = false;
						bool isvtlhv = false;

						List<RouteControl> list = new List<RouteControl>();
						list.Add(routeControls[i][j]);

						// isvtlhv holds when no other cell in row i is expanded both ways, and
						// only then does this cell set the vertical state of the whole row and of
						// its receiver entry; ishtlhv does the same for column j. If (1,0) is
						// fully expanded, collapsing (1,2) leaves row 1 expanded.
						isvtlhv = !(routeControls[i].Except(list).Any(d=>d.IsVtlExpand&&d.IsHtlExpand));
						ishtlhv = !(routeControls.Select(c => c[j]).Except(list).Any(d => d.IsVtlExpand && d.IsHtlExpand));
						if (isvtlhv) {
							rDeviceControls[i].IsExpand = routeControls[i][j].IsVtlExpand;
							for (int c = 0; c < routeControls[i].Count; c++) {
								routeControls[i][c].IsVtlExpand = routeControls[i][j].IsVtlExpand;
							}
						}
						if (ishtlhv) {
							tDeviceControls[j].IsExpand = routeControls[i][j].IsHtlExpand;
							// The column loop uses routeControls[i].Count as the number of rows,
							// which holds only because the matrix is square.
							for (int c = 0; c < routeControls[i].Count; c++) {
								routeControls[c][j].IsHtlExpand = routeControls[i][j].IsHtlExpand;
							}
						}

						InvalidateVisual();
						return;
					} else if (routeControls[i][j].RouteRect.Contains(_curPoint)) {

						// Crosspoint indices come from the offset within the cell minus the
						// header; hang selects the receiver channel and lie the transmitter
						// channel.
						int hang = (int)(_curPoint.Y - routeControls[i][j].RouteRect.Y) / (len + lpadding) - 1;
						int lie = (int)(_curPoint.X - routeControls[i][j].RouteRect.X) / (len + lpadding) - 1;
						if (hang >= 0 && lie >= 0) {
							ConnectBase c = routeControls[i][j].ConnectBases[hang][lie];
							// Crosspoints on same-device cells do nothing; otherwise a connected
							// point is unsubscribed and an open one subscribed, and the new state
							// appears after the next connection refresh.
							if (!routeControls[i][j].IsSameDevice) {
								if (routeControls[i][j].IsConnects[hang][lie]) {
									NetWorkInstance.Unsubscribe(c);
								} else {
									// The subscription uses the transmitter's channel name from
									// RealChnNames, not the label shown in the header, together
									// with the 1-based receive channel id stored in the
									// ConnectBase.
									NetWorkInstance.CNetwork.Subscribe(c.dst, c.dstChId, c.src, tDeviceControls[j].RealChnNames[lie]);
								}
							}
						}
						InvalidateVisual();
						return;
					}
				}
			}

			// Toggling a receiver's expand button sets vertical expansion on every cell in its
			// row.
			for (int i = 0; i < rDeviceControls.Count; i++) {
				if (rDeviceControls[i].MainRect.Contains(_curPoint)) {
					rDeviceControls[i].IsExpand = !rDeviceControls[i].IsExpand;
					for (int j = 0; j < routeControls[i].Count; j++) {
						routeControls[i][j].IsVtlExpand = rDeviceControls[i].IsExpand;
					}
					InvalidateVisual();
					return;
				}
			}

			// Toggling a transmitter's expand button sets horizontal expansion on every cell in
			// column i, again relying on the matrix being square.
			for (int i = 0; i < tDeviceControls.Count; i++) {
				if (tDeviceControls[i].MainRect.Contains(_curPoint)) {
					tDeviceControls[i].IsExpand = !tDeviceControls[i].IsExpand;
					for (int j = 0; j < routeControls[i].Count; j++) {
						routeControls[j][i].IsHtlExpand = tDeviceControls[i].IsExpand;
					}
					InvalidateVisual();
					return;
				}
			}


		}
		/// <summary>
		/// Sets Width and Height to the content size from GetWidthAndHeight, but never below
		/// MinWidth and MinHeight, assigning only when the value differs.
		/// </summary>
		private void SetSize() {
			if (width1 > MinWidth) {
				if (Width != width1)
					Width = width1;
			} else {
				if (Width != MinWidth)
					Width = MinWidth;
			}
			if (height1 > MinHeight) {
				if (Height != height1)
					Height = height1;
			} else {
				if (Height != MinHeight)
					Height = MinHeight;
			}
		}

		/// <summary>
		/// Keeps the matrix and both name lists in step with devices; Add assumes the new device
		/// was appended at the end, which AddDevice's Add call guarantees.
		/// </summary>
		private void Devices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			switch (e.Action) {
				case NotifyCollectionChangedAction.Add:
					int cout = devices.Count;
					// Before the new row exists, routeControls.Count is one less than cout, so
					// each existing receiver row gets one new cell for the new transmitter.
					for (int i = 0; i < routeControls.Count; i++) {
						RouteControl route = new RouteControl(devices[i], devices[cout - 1], NetWorkInstance);
						routeControls[i].Add(route);
					}
					List<RouteControl> routelist = new List<RouteControl>();

					// The new receiver row gets one cell for every device, the new one included,
					// which yields its diagonal same-device cell and keeps the matrix square.
					for (int i = 0; i < cout; i++) {
						RouteControl route = new RouteControl(devices[cout - 1], devices[i], NetWorkInstance);
						routelist.Add(route);
					}
					routeControls.Add(routelist);

					// Each device supplies its own receiver and transmitter name entries from its
					// view model, appended so their indices match devices.
					DeviceControl drx = devices[cout - 1].DevModel.RxDeviceControl;
					DeviceControl dtx = devices[cout - 1].DevModel.TxDeviceControl;
					rDeviceControls.Add(drx);
					tDeviceControls.Add(dtx);
					InvalidateVisual();
					break;
				case NotifyCollectionChangedAction.Remove:

					if (e.OldItems.Count > 0) {
						// The device's row, its column in every row, and its two name entries are
						// removed at the index it held in devices.
						int rindex = e.OldStartingIndex;
						rDeviceControls.RemoveAt(rindex);
						tDeviceControls.RemoveAt(rindex);
					
						for (int i = 0; i < routeControls.Count; i++) {
							routeControls[i].RemoveAt(rindex);
						}
						routeControls.RemoveAt(rindex);
						InvalidateVisual();
					}

					break;
				default:
					break;
			}


		}


		private void BBar_Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e) {
			// Shifts the grid left as the bar moves; for example width1 1000, ActualWidth 1000 and
			// panel 340 give 225 - 340 × 0.5 = 55 at a scroll value of 0.5, so startX becomes 395.
			startX = (int)GetStartValue(e.NewValue, width1, this.ActualWidth - (isDevPnlExpand ? devicePnlWidth : foldWidth)) + (int)(isDevPnlExpand ? devicePnlWidth : foldWidth);
			this.InvalidateVisual();
		}

		/// <summary>
		/// Returns 225 at scroll value 0 and moves the origin up or left by the overflow (val -
		/// val2) in proportion to the scroll value.
		/// </summary>
		private double GetStartValue(double scVal, double val, double val2) {
			int hdh = namelen + padding;
			return hdh - (val - val2) * scVal;
		}

		/// <summary>
		/// For example height1 800 and ActualHeight 600 give startY = 225 - 200 × 0.5 = 125 at a
		/// scroll value of 0.5.
		/// </summary>
		private void RBar_Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e) {
			startY = (int)GetStartValue(e.NewValue, height1, this.ActualHeight);
			this.InvalidateVisual();
		}

		/// <summary>
		/// Also called from DrawRoute at every render, so scrollbar layout, visibility and the grid
		/// origin track the current content size even when the control's size has not changed.
		/// </summary>
		private void UserControl1_SizeChanged(object sender, SizeChangedEventArgs e) {

			wPanel.Margin = new Thickness(isDevPnlExpand ? devicePnlWidth : foldWidth, 0, 0, 0);

			// Content size must be known before deciding whether each scrollbar is needed.
			GetWidthAndHeight();
			double w3 = namelen + padding;
			rBar.Margin = new Thickness(0, w3, 0, 0);
			rBar.Height = this.ActualHeight - w3 >= 0 ? this.ActualHeight - w3 : 0;
			bBar.Margin = new Thickness(w3 + (isDevPnlExpand ? devicePnlWidth : foldWidth), 0, 0, 0);

			double actwid = this.ActualWidth - w3 - (isDevPnlExpand ? devicePnlWidth : foldWidth);
			bBar.Width = actwid >= 0 ? actwid : 0;
			// The thumb length shrinks with the ratio of content to view; for example width1 1225
			// and actwid 500 give percent1 = 2 and a thumb of 500 / 2 - 40 = 210 pixels, clamped
			// at zero.
			if (width1 + (isDevPnlExpand ? devicePnlWidth : foldWidth) > this.ActualWidth) {
				bBar.Visibility = Visibility.Visible;
				double percent1 = (width1 - w3) / actwid;
				bBar.Track.ViewportSize = Double.NaN;
				bBar.Track.Thumb.Width = (actwid / percent1 - 40) >= 0 ? actwid / percent1 - 40 : 0;
			} else {
				bBar.Visibility = Visibility.Hidden;
			}
			// For example height1 825 and ActualHeight 525 give percent = 600 / 300 = 2 and a
			// thumb of 300 / 2 - 40 = 110 pixels.
			if (height1 > ActualHeight) {
				double percent = (height1 - w3) / (ActualHeight - w3);
				rBar.Visibility = Visibility.Visible;
				rBar.Track.ViewportSize = Double.NaN;
				rBar.Track.Thumb.Height = ((ActualHeight - w3) / percent - 40) >= 0 ? (ActualHeight - w3) / percent - 40 : 0;
			} else {
				rBar.Visibility = Visibility.Hidden;
			}
			// A hidden bar pins the origin to the header edge; a visible one recomputes it from
			// the bar's value, here with a 20-pixel allowance on each axis.
			if (rBar.Visibility == Visibility.Hidden) {
				startY = namelen + padding;
			} else {
				startY = (int)GetStartValue(rBar.Value, height1, ActualHeight - 20);
			}
			if (bBar.Visibility == Visibility.Hidden) {
				startX = namelen + padding + (int)(isDevPnlExpand ? devicePnlWidth : foldWidth);
			} else {
				startX = (int)GetStartValue(bBar.Value, (width1 + 20), (ActualWidth - (isDevPnlExpand ? devicePnlWidth : foldWidth))) + (int)(isDevPnlExpand ? devicePnlWidth : foldWidth);
			}
		}

		private void CheckBox_Click(object sender, RoutedEventArgs e) {
			var b = e.Source as CheckBox;
			// A checked box means folded: the list and refresh button are hidden and the panel
			// narrows to foldWidth, and the repaint recomputes startX through DrawRoute.
			isDevPnlExpand = !b.IsChecked.Value;
			listItems.Visibility = isDevPnlExpand ? Visibility.Visible : Visibility.Collapsed;
			listGrid.Width = isDevPnlExpand ? devicePnlWidth : foldWidth;
			eCheckbox.Margin = isDevPnlExpand ? new Thickness(320, 0, 0, 0) : new Thickness(0, 0, 0, 0);
			refreshBtn.Visibility = isDevPnlExpand ? Visibility.Visible : Visibility.Collapsed;
			
			this.InvalidateVisual();
		}
		/// <summary>
		/// Reloads connections on demand, refreshing every cell only when RetrieveConnects returns
		/// true.
		/// </summary>
		private void Button_Click(object sender, RoutedEventArgs e) {
			if (NetWorkInstance.RetrieveConnects()) SetConnects();
		}
		/// <summary>
		/// Starts the refresh window; repeated clicks within about seven seconds are ignored by
		/// StartUpdateClickTimer.
		/// </summary>
		private void RefreshBtn_Click(object sender, RoutedEventArgs e){
			StartUpdateClickTimer();
		}
	#endregion

	#region UserControl

	/// <summary>
	///     用于绘制中间连接区域的控件
	/// </summary>
	public class RouteControl {

		/// <summary>
		/// Channel counts of the receiver (rows) and transmitter (columns); both size IsConnects
		/// and ConnectBases.
		/// </summary>
		private int _rowNum;
		private int _colNum;
		private readonly bool _isSameDevice;

		/// <summary>
		///     整行和一列连接区域的坐标
		/// </summary>
		public Rect RouteRect;
		/// <summary>
		/// MainRect is the 14-pixel header cell holding the expand box; RouteRect covers the whole
		/// cell including its channel area; both are written by DrawRoute.
		/// </summary>
		public Rect MainRect;

		private readonly Device _rDevice;
		private readonly Device _tDevice;
		/// <summary>
		///     Gets whether the control is expanded or not.
		/// </summary>
		public bool IsExpand { get; set; }

		/// <summary>
		///     Gets whether the control is expanded or not horrisontaly.
		/// </summary>
		public bool IsHtlExpand { get; set; }

		/// <summary>
		///     Gets whether the control is expanded or not vertically.
		/// </summary>
		public bool IsVtlExpand { get; set; }

		/// <summary>
		///     Gets how programmed capacity to display connections horisontaly.
		/// </summary>
		public int RowNum { get { return _rowNum; } }

		/// <summary>
		///     Gets how programmed capacity to display connections vertically.
		/// </summary>
		public int ColNum { get { return _colNum; } }

		/// <summary>
		///     Gets whether to devices are same or differnent.
		/// </summary>
		public bool IsSameDevice { get { return _isSameDevice; } }

		/// <summary>
		///     Gets whether the connection is existing or not existing.
		/// </summary>
		public List<List<bool>> IsConnects = new List<List<bool>>();
		

		/// <summary>
		///     Constructor.
		/// </summary>
		/// <param name="rDev">Receive Device.</param>
		/// <param name="tDev">Transmit Device.</param> 
		/// <param name="network">Network Instance</param>
		public RouteControl(Device rDev, Device tDev, Network network) {
			// The network reference is stored before the grids are built because each crosspoint's
			// initial state comes from GetConnect.
			_rDevice = rDev;
			_tDevice = tDev;
			_network = network;
			_rowNum = rDev.GetChannelCount(true);
			_colNum = tDev.GetChannelCount(false);
			string dstdev = rDev.GetName();
			string srcdev = tDev.GetName();

			// True when both arguments are the same device by ==, which marks the diagonal cells
			// of the matrix.
			_isSameDevice = rDev == tDev;
			// Builds RowNum by ColNum grids where entry [i][j] links receiver channel i + 1 to
			// transmitter channel j + 1; zero channels on either side leave the rows empty.
			for (int i = 0; i < _rowNum; i++) {
				List<bool> list = new List<bool>();
				List<ConnectBase> baselist = new List<ConnectBase>();
				for (int j = 0; j < _colNum; j++) {
					// Channel ids in ConnectBase are 1-based, so list index 0 corresponds to
					// channel 1.
					ConnectBase c = new ConnectBase(srcdev, j + 1, dstdev, i + 1);
					baselist.Add(c);
					bool b = _network.GetConnect(c) != null;
					list.Add(b);
				}
				IsConnects.Add(list);
				ConnectBases.Add(baselist);
			}
		}

		/// <summary>
		///     Retrieve the programmed number of channels horisontaly and vertically.
		/// </summary>
		public void UpdateChannel() {
			// Rebuilds both grids only when a channel count has changed, so an unchanged cell
			// keeps its ConnectBase objects and only UpdateConnect refreshes its flags.
			int ro = _rowNum;
			int col = _colNum;
			
			_rowNum = _rDevice.GetChannelCount(true);
			_colNum = _tDevice.GetChannelCount(false);
			
			if (ro != _rowNum || col != _colNum) {
				IsConnects.Clear();
				ConnectBases.Clear();
				string dstdev = _rDevice.GetName();
				string srcdev = _tDevice.GetName();
				for (int i = 0; i < _rowNum; i++) {
					List<bool> list = new List<bool>();
					List<ConnectBase> baselist = new List<ConnectBase>();
					for (int j = 0; j < _colNum; j++) {
						ConnectBase c = new ConnectBase(srcdev, j + 1, dstdev, i + 1);
						baselist.Add(c);
						bool b = _network.GetConnect(c) != null;
						list.Add(b);
					}

					IsConnects.Add(list);
					ConnectBases.Add(baselist);
				}
			}
		}
		/// <summary>
		/// The network queried for connection state; ConnectBases holds the crosspoint keys passed
		/// to it and to Subscribe and Unsubscribe.
		/// </summary>
		readonly Network _network;
		public List<List<ConnectBase>> ConnectBases = new List<List<ConnectBase>>();
		/// <summary>
		///     Retrieve the connection status.
		/// </summary>
		public void UpdateConnect() {
			// Recomputes every flag from the network; an exception is written to the console and
			// the flags not yet reached keep their previous values.
			try {
				for (int i = 0; i < _rowNum; i++) {
					for (int j = 0; j < _colNum; j++) {
						IsConnects[i][j] = _network.GetConnect(ConnectBases[i][j]) != null;

					}
				}

			}catch(Exception e) {
				Console.WriteLine("UpdateConnect !!!!! "+e.Message);
			}
			
		}
	}

	/// <summary>
	///     Device's control.
	/// </summary>
	public class DeviceControl {
		/// <summary>
		/// Dev is the device whose receive or transmit channels are shown; ChnNum and DeviceName
		/// are read from it when built and by UpdateName.
		/// </summary>
		public Device Dev { get; set; }
		public int ChnNum { get; set; }
		public string DeviceName { get; set; }
		/// <summary>
		///     Channer Names.
		/// </summary>
		public List<string> ChnNames { get; set; } = new List<string>();
		/// <summary>
		/// RealChnNames always holds channel names and Lables the raw labels, while ChnNames holds
		/// the display text; all three share ChnNum entries after construction or UpdateName.
		/// </summary>
		public List<string> RealChnNames { get; set; } = new List<string>();
		public List<string> Lables { get; set; } = new List<string>();
		/// <summary>
		///     Is this device is a receive device?
		/// </summary>
		public bool IsR { get; set; }

		public Rect MainRect;
		public Rect NameRect;

		/// <summary>
		///     Constructor
		/// </summary>
		/// <param name="device"></param>
		/// <param name="isR"></param>
		public DeviceControl(Device device, bool isR) {
			this.Dev = device;
			DeviceName = Dev.GetName();
			ChnNum = Dev.GetChannelCount(isR);
			// The display name is the channel's label when it is non-empty and its name otherwise;
			// channels are fetched by 1-based id.
			for (int i = 0; i < ChnNum; i++) {
				if (Dev.GetChannel(isR, i + 1).label.Equals(string.Empty)) {
					ChnNames.Add(Dev.GetChannel(isR, i + 1).name);
				} else {
					ChnNames.Add(Dev.GetChannel(isR, i + 1).label);
				}
				RealChnNames.Add(Dev.GetChannel(isR, i + 1).name);
				Lables.Add(Dev.GetChannel(isR, i + 1).label);
			}
			IsR = isR;
			Dction = isR ? Direction.H : Direction.V;
		}

		/// <summary>
		/// Reloads the channel count, rebuilds the three lists when any length no longer matches
		/// it, then refreshes every entry in place.
		/// </summary>
		public void UpdateName() {
			ChnNum = Dev.GetChannelCount(IsR);
			if (Lables.Count() != ChnNum || RealChnNames.Count() != ChnNum || ChnNames.Count() != ChnNum) {
				Lables.Clear();
				RealChnNames.Clear();
				ChnNames.Clear();
				for (int i = 0; i < ChnNum; i++) {
					if (Dev.GetChannel(IsR, i + 1).label.Equals(string.Empty)) {
						ChnNames.Add(Dev.GetChannel(IsR, i + 1).name);
					} else {
						ChnNames.Add(Dev.GetChannel(IsR, i + 1).label);
					}
					RealChnNames.Add(Dev.GetChannel(IsR, i + 1).name);
					Lables.Add(Dev.GetChannel(IsR, i + 1).label);
				}
			}
			// Dction == Direction.H is true exactly when IsR is, so the same side of the device is
			// read as in the constructor.
			for (int i = 0; i < ChnNum; i++) {
				Lables[i] = Dev.GetChannel(Dction == Direction.H, i + 1).label;
				RealChnNames[i] = Dev.GetChannel(Dction == Direction.H, i + 1).name;
				// After an update, receiver entries display raw channel names, while transmitter
				// entries keep showing the label when one exists.
				if (IsR) {
					ChnNames[i] = Dev.GetChannel(Dction == Direction.H, i + 1).name;
				} else {
					if (Dev.GetChannel(Dction == Direction.H, i + 1).label.Equals(string.Empty)) {
						ChnNames[i] = Dev.GetChannel(Dction == Direction.H, i + 1).name;
					} else {
						ChnNames[i] = Dev.GetChannel(Dction == Direction.H, i + 1).label;
					}
				}



			}
		}

		/// <summary>
		///     Gets whether the control is expanded or not.
		/// </summary>
		public bool IsExpand { get; set; }

		/// <summary>
		/// H for receiver entries and V for transmitter entries, set from isR in the constructor.
		/// </summary>
		public Direction Dction { get; set; }
		
	}




	public enum VisStatus {
		AllExpand,
		RightExpand,
		DownExpand,
		Collapsed
	}

	/// <summary>
	/// Orientation of a DeviceControl: H marks receivers listed down the left, V transmitters
	/// listed across the top.
	/// </summary>
	public enum Direction {
		H,
		V
	}

	#endregion
}
}
