/*
 * Parses a slash-separated path string into a variable name and an index list, then builds a typed
 * DbBase64Array and a DbBase64Data from them.
 */
using RalvaZo.Models.Data;
using System;
using System.Linq;

namespace GarneNo.Models.Data
{
  /// <summary>GTM以下に格納されているBase64データへの参照または関連する情報をインデックス文字列に収めた情報の構造化に使う</summary>
  public class DbBase64ArrayIndices
  {
    public string[] Indices { get; }
    public string RelatedVariableName { get; }
    /// <summary>YDBSourceQueryの出力フォーマットを想定した変数名付きのインデックスの解析</summary>
    public DbBase64ArrayIndices(string source) {
      source = source?.TrimEnd('/');
      var sa = source?.Split('/');
      // Trailing slashes are trimmed first. The first segment becomes the name and segments from
      // the fifth onward become the indices, so "X/a/b/c/d/e/" gives "X" and ["e"]. A null source
      // leaves both values null.
      Indices = sa?.Skip(4).ToArray();
      RelatedVariableName = sa?.ElementAtOrDefault(0);
    }

    /// <summary>Base64として解釈するデータのMUMPS配列名の指定</summary>
    public TDbArray GetDbArray<TDbArray>() where TDbArray : DbBase64Array {
      // Returns null when there are no indices; otherwise TDbArray must have a constructor that
      // takes a single string[].
      return 1 > (Indices?.Length ?? 0) ? default : (TDbArray)Activator.CreateInstance(typeof(TDbArray), new object[] { Indices });
    }

    /// <summary>Base64データの入出力に使うインスタンスを作成</summary>
    /// <param name="shouldAutoUpdateRelatedFile">ローカルファイルの設定時の自動更新を有効にする場合はtrue</param>
    public DbBase64Data ToDbBase64Data<TDbArray>(bool shouldAutoUpdateRelatedFile) where TDbArray : DbBase64Array => new DbBase64Data(RelatedVariableName, GetDbArray<TDbArray>(), shouldAutoUpdateRelatedFile);
  }
}
