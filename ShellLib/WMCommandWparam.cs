namespace ShellLib
{
    /// <summary>
    /// エクスプローラの値
    /// </summary>
    public enum WMCommandWparam : uint
    {
        /// <summary>
        /// 切り取り
        /// </summary>
        Cut = 0x00007018,
        /// <summary>
        /// コピー
        /// </summary>
        Copy = 0x00007019,
        /// <summary>
        /// 貼り付け
        /// </summary>
        Paste = 0x0000701A,
        /// <summary>
        /// 削除
        /// </summary>
        Delete = 0x00007011,
        /// <summary>
        /// 名前の変更
        /// </summary>
        Rename = 0x00007012,
        /// <summary>
        /// すべて選択
        /// </summary>
        SelectAll = 0x00007021,
        /// <summary>
        /// ショートカットの作成
        /// </summary>
        CreateShortcutOfCurrentFile = 0x00007010,
        /// <summary>
        /// 最新の情報に更新
        /// </summary>
        Reflesh = 0x0000A220,

        /// <summary>
        /// プロパティ
        /// </summary>
        Properties = 0x00007013,

        /// <summary>
        /// 名前順に整列
        /// </summary>
        AlignmentByName = 0x00007602,
        /// <summary>
        /// サイズ順に整列
        /// </summary>
        AlignmentBySize = 0x00007603,
        /// <summary>
        /// 種類別に整列
        /// </summary>
        AlignmentByType = 0x00007604,
        /// <summary>
        /// 更新日時
        /// </summary>
        AlignmentByDate = 0x00007605,

        /// <summary>
        /// 表示:縮小版
        /// </summary>
        ViewShrink = 0x0000702D,
        /// <summary>
        /// 表示:並べて表示
        /// </summary>
        ViewAlign = 0x0000702E,
        /// <summary>
        /// 表示:大きいアイコン
        /// </summary>
        ViewIcon = 0x00007029,
        /// <summary>
        /// 表示:一覧
        /// </summary>
        ViewList = 0x0000702B,
        /// <summary>
        /// 表示:詳細
        /// </summary>
        ViewDetail = 0x0000702C,

        /// <summary>
        /// グループ化
        /// </summary>
        Grouping = 0x00007601,
        /// <summary>
        /// アイコンを自動的に整列する
        /// </summary>
        AutoSorting = 0x00007051,
        /// <summary>
        /// アイコンを等間隔に整列
        /// </summary>
        SameInterval = 0x00007054,

        /// <summary>
        /// 新規作成-フォルダ
        /// </summary>
        CreateFolder = 0x000077EE,
        /// <summary>
        /// 新規作成-ショートカット
        /// </summary>
        CreateShortcut = 0x00007801
    }
}
