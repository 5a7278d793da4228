/*
 * Writes a patch file named D4PatchSub plus a three-digit version into the app folder; the Button
 * attribute on _save names Save. The file holds a 16-byte zero-padded ASCII signature, then the
 * ana byte and seven filler bytes. After those comes the app path, stored as a 4-byte length
 * followed by its Shift JIS bytes transformed by _Encry with ana.
 */
using UnityEngine;
using System.IO;
using System;
using System.Text;
using System.Collections.Generic;               //[C#3.0以上]

public class Encry : MonoBehaviour
{
	public	int			Ver;
	public  string 		from_path;
	[ Button("Save", "保存")]
	public	int			_save			= 0;
	public int 			Ana				= 0;				// パス
	public  string 		out_path;
	
	// 実行
	public void Save()
	{
		SavePatchData(Ver);
	}
	
	public bool SavePatchData(int ver)
	{
		// アプリから呼ぶ時用
		string outputPath = SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath() + "D4PatchSub" + ver.ToString("D3") + ".dat";

		
		FileStream fs = File.Create(outputPath);
		BinaryWriter bw = new BinaryWriter(fs, System.Text.Encoding.ASCII);
		
		//ヘッダの書き込み
		string str = "DEN4_PATCH" + ver.ToString ("D3");
		// DEN4_PATCH plus the version is 13 characters (DEN4_PATCH005 for ver 5), so to_byte
		// zero-pads it to 16 bytes.
		byte[] sig = to_byte(str, 16);
		bw.Write(sig);
		
		byte ana = (byte)UnityEngine.Random.Range(3, 250);
		ana = 79;
		bw.Write (ana);
		
		{
			byte[] random = new byte[7];			// 予備
			for(int i=0; i<7; i++) {
				random [i] = (byte)UnityEngine.Random.Range (3, 250);
			}
			bw.Write (random);
		}
		
		WriteEncryPath( bw, ana);
		
		bw.Flush();
		
		bw.Close();
		fs.Close();
		
		return true;
	}
	
	public void WriteEncryPath( BinaryWriter bw, byte ana)
	{
		string path = SingletonMonoBehaviour<cGameMgr>.Instance.GetAppPath();
		
		byte[] ret = ToShiftJis(path);
		if(ret != null) {
			// The length written is the Shift JIS byte count, which can differ from the character
			// count.
			bw.Write (ret.Length);
			byte[] enc_p = _Encry(ret, ana);
			bw.Write (enc_p);
		}
	}
	
	//	文字列をバイナリに変換する  size は出力時のサイズ（バイナリファイルで整列に必要
	private byte[] to_byte(string str, int size)
	{
		return to_byte (str.ToCharArray(), size);
	}
	
	private byte[] to_byte(char[] _str, int size)
	{
		
		// A string longer than size is never cut, because the buffer grows to fit it. Each char
		// keeps only its low 8 bits.
		if(_str.Length > size) {
			size = _str.Length;
		}
		
        byte[] b = new byte[size];
        for (int i = 0; i < size; i++) {
			if(i >= _str.Length) {
				return  b;
			}
            b[i] = (byte)_str[i];
        }
        return b;
	}
  
    /// <summary>
    /// 文字列をshift_jisのバイト配列に変換します。
    /// </summary>
    /// <param name="unicodeStrings">文字列</param>
    public static byte[] ToShiftJis(string unicodeStrings)
    {
        //文字列のエンコーディングを取得する
        Encoding unicode = Encoding.Unicode;
        //Shift JIS
        Encoding shiftjis = Encoding.GetEncoding("shift_jis");
        //Unicodeのバイト配列をShift JISのバイト配列に変換
        byte[] unicodeBytes = unicode.GetBytes(unicodeStrings);
        byte[] sjisStrings = Encoding.Convert(unicode, shiftjis, unicodeBytes);
        return sjisStrings;
    }
    
	/*
		暗号化　引数は元のバイナリデータ
	*/
	private byte[] _Encry(byte[] p, byte analysis)
	{
		List<byte> ret = new List<byte>();
		for(int i=0; i<p.Length; i++ )
		{
			// The sum wraps at 256 before it is subtracted from 255. Byte 65 with 79 gives 255 -
			// 144 = 111, and byte 200 gives 255 - 23 = 232.
			ret.Add( (byte)(0xff - (byte)(p[i] + analysis))  );
		}
		return ret.ToArray();
	}
}
