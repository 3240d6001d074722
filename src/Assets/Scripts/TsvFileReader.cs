//============================================================================
// ★★★Note
// Title:   TSVファイル読込クラス
// Note:    タブ区切りデータを読込んで返却する
//          引数 ＝ ファイル名
//          返却値 ＝ List<List<行データ>>
//============================================================================
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Stateless helper that turns a TSV text asset under Resources/TsvData into a list of rows, each a
/// list of trimmed fields.
/// </summary>
public class TsvFileReader {
	private const string DEF_PATH = "TsvData/";	// ★★★Note
	private const char DEF_SPLITCHAR = '\t';	// ★★★Note

	// ********************************
	//          TSVデータ読込
	// -- parameter --
	// filename：読込むTSV名
	// dat:    要求を出し元で宣言する変数名
	// -- return --
	// なし
	// ********************************
	public void readTsvFile(string filename, ref List<List<string>> dat)
	{
		string		reqpath;
		
		// 別途で定義した格納用List変数（2次元）を初期化
		if (dat != null) {
			// dat is passed by ref: a list the caller supplies is cleared and refilled in place,
			// and a null one is replaced by a new list the caller receives.
			dat.Clear();
		} else {
			dat = new List<List<string>>();
		}
		reqpath = DEF_PATH + filename;
		
		// The asset must exist, or asset is null and reading asset.text throws.
		TextAsset		asset = Resources.Load(reqpath) as TextAsset;
		
		StringReader	reader = new StringReader(asset.text);
		string			s1;

		//-----------------------------------
		// TSV一行データを取得 and 判定
		//-----------------------------------
		while((s1 = reader.ReadLine()) != null) {
			List<string>	newGen	 = new List<string>();
			
			// Every line becomes a row, including blank ones, which give a single empty field. For
			// example, "a\t b " becomes ["a", "b"] after trimming.
			string[] stArray = s1.Split(DEF_SPLITCHAR);
			
			foreach(string s2 in stArray) {
				newGen.Add(s2.Trim()); // 要素に、行単位で、読込みLIST変数に格納
			}
			dat.Add(newGen);		// 一時格納したLoad変数をLIST変数(2次元)に格納
		}
		reader.Close();
	}
}
