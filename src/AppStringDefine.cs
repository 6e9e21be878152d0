/// <summary>
/// Dialog texts shown before the text data is loaded.
/// </summary>
public static class AppStringDefine
{
	/// <summary>
	/// Each title constant goes with the _EXP constant below it; the loading and connecting pairs
	/// share one explanation text.
	/// </summary>
	public const string	TEXT_LOADING_TITLE		= "読み込み中";
	public const string	TEXT_LOADING_EXP		= "しばらくお待ちください";
	public const string	TEXT_CONNECTING_TITLE	= "通信中";
	public const string	TEXT_CONNECTING_EXP		= "しばらくお待ちください";
	public const string	TEXT_DOWNLOAD_TITLE		= "ダウンロード中";
	public const string	TEXT_DOWNLOAD_EXP		= "データをダウンロードしています";
	/// <summary>
	/// The \n escape splits this message over two lines.
	/// </summary>
	public const string	TEXT_NETWORK_ERROR		= "通信に失敗しました。\n通信環境のよい場所で再度お試しください。";
	public const string	TEXT_ILLEGAL_AUTORITY_DEVICE	= "この端末ではプレイできません。";
	public const string	TEXT_NAME_ENTRY_TITLE		= "名前入力";
	public const string	TEXT_NAME_ENTRY_EXP_FIRST	= "あなたの名前を入力してください";
	public const string	TEXT_NAME_ENTRY_EXP			= "新しい名前を入力してください";
	/// <summary>
	/// {0} is a composite format item, so this text needs one argument from a format call.
	/// </summary>
	public const string	TEXT_NAME_ENTRY_CONFIRM		= "「{0}」でよろしいですか？";
}
