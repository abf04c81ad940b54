/*
 * Each of the 44 arrays has exactly three entries, in the order of the index that
 * InterfaceFunc.ChangeLanguage stores in InterfaceFunc.type. Reading one with an index outside 0
 * to 2 throws IndexOutOfRangeException. The fields are public, static and not readonly, so any
 * code can replace an array or change one of its texts, and every later reader sees the new text.
 */
namespace PanelControlsDLL.CustomClass
{
    /// <summary>
    /// The texts the views show, one table per label: 0 English, 1 Chinese, 2 Japanese.
    /// </summary>
    public class LanguageConfig
    {
        /// <summary>
        /// English and Japanese share the text "OK"; only the Chinese entry differs.
        /// </summary>
        public static string[] OK = { "OK", "确定", "OK" };
        /// <summary>
        /// Command and cmd hold the same three texts but are separate arrays, so editing one does
        /// not change the other.
        /// </summary>
        public static string[] Command = { "Command", "命令", "コマンド" };
        public static string[] CmdType = { "Command type", "命令类型", "コマンドタイプ" };
        public static string[] CmdProtocol = { "Protocol", "协议", "プロトコル" };
        public static string[] AddrIP = { "IP address", "IP地址", "IPアドレス" };
        public static string[] MenuName = { "Menu name", "菜单名称", "メニュー名" };
        public static string[] Port = { "Port", "端口", "ポート" };
        public static string[] btn_return = { "Return", "返回", "戻る" };
        public static string[] Input = { "Input", "输入", "入力" };
        public static string[] Output = { "Output", "输出", "出力" };
        public static string[] Max = { "Max", "最大值", "最大値" };
        public static string[] Min = { "Min", "最小值", "最小値" };
        public static string[] Parameter = { "Parameter", "参数", "パラメータ" };
        public static string[] Step = { "Step", "步长", "ステップ" };
        public static string[] edit = { "Edit", "编辑", "編集" };
        public static string[] delete = { "Delete", "删除", "削除" };
        public static string[] mute_button = { "Mute button", "静音按键", "ミュートボタン" };
        public static string[] unmute_button = { "Unmute button", "取消静音按键", "ミュート解除ボタン" };
        public static string[] Preset = { "Preset", "预设", "プリセット" };
        public static string[] Home = { "Home", "主页", "ホーム" };
        public static string[] modify = { "Modify", "修改", "変更" };
        public static string[] Set = { "Set", "设置", "設定" };
        public static string[] UpGrade = { "Upgrade", "升级", "アップグレード" };
        public static string[] download = { "Download", "下载", "ダウンロード" };
        public static string[] import = { "Import", "导入", "インポート" };
        public static string[] ConfigFile = { "Config file", "配置文件", "設定ファイル" };
        public static string[] gateway = { "Gateway", "网关", "ゲートウェイ" };
        public static string[] mask = { "Mask", "子网掩码", "サブネットマスク" };
        /// <summary>
        /// The English entry ends in a space, as Processor's does; the Chinese and Japanese entries
        /// have none.
        /// </summary>
        public static string[] Panel = { "Panel ", "面板", "パネル" };
        /// <summary>
        /// The English text is lower-case, unlike the other English labels here.
        /// </summary>
        public static string[] Name = { "name", "名称", "名" };
        public static string[] Processor = { "Processor ", "处理器", "プロセッサ" };
        public static string[] AutoIP = { "Auto IP", "自动IP", "自動IP" };
        public static string[] Mute = { "Mute", "静音", "ミュート" };
        public static string[] Gain = { "Gain", "增益", "ゲイン" };
        public static string[] Mixer = { "Mixer", "混音", "ミキサー" };
        /// <summary>
        /// Serial is a numbering heading, so its English text is "No." rather than a word.
        /// </summary>
        public static string[] Serial = { "No.", "序号", "番号" };
        public static string[] cmd = { "Command", "命令", "コマンド" };
        public static string[] UpgradeClear = { "Clear", "清除", "クリア" };
        /// <summary>
        /// The Chinese and Japanese entries are the same string.
        /// </summary>
        public static string[] save = { "Save", "保存", "保存" };
        public static string[] Enabledisplay = { "Enable display", "启用显示", "表示を有効にする" };
        public static string[] Standbydisplay = { "Standby display", "待机显示", "待機表示" };
        public static string[] UpgradeInfo = { "Upgrade info", "升级信息", "アップグレード情報" };
        public static string[] UpgradeFile = { "Upgrade file", "升级文件", "アップグレードファイル" };
        public static string[] ScanFile = { "Browse", "浏览", "参照" };
    }
}
