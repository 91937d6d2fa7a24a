/*
 * Pairs a DB-side Base64 array with a local file path and keeps HasData in step with that path.
 * Each change of RelatedFilePath re-tests whether the source holds data. When auto-update was
 * requested, the change also writes the fetched bytes to the file. A path value of "*" turns off
 * the local file, and UpdateRelatedFile refuses to write in that case.
 */
using RalvaZo.Models;
using RalvaZo.Models.Data;
using System;
using System.IO;

namespace GarneNo.Models.Data
{
  /// <summary>1つのBase64作成元データを取得するためのインスタンスと、ローカルファイルを併用するデータの取得結果の管理の兼用体</summary>
  public class DbBase64Data
  {
    /// <summary>「*」を「RelatedFilePathのValue」に設定した場合にローカルファイルを使わない指定</summary>
    public const string FlagNoLocalFile = "*";

    /// <summary>ローカルファイル名の管理、存在しない場合は作成、存在する場合は上書き</summary>
    public readonly SharedEventValue<string> RelatedFilePath = new SharedEventValue<string>(null);
    /// <returns>FlagNoLocalFile</returns>
    public bool NoLocalFileSystem => FlagNoLocalFile.Equals(RelatedFilePath.Value);
    public bool HasData { get; private set; }
    public string RelatedVariableName { get; }
    /// <summary>MUMPSグローバル構造の中でBase64として取得する参照または配列名（ファイルデータ）</summary>
    public DbBase64Array Source { get; }

    /// <summary>RelatedVariableNameに空文字列を設定した場合はInvalid扱いで倒す</summary>
    /// <param name="shouldAutoUpdateRelatedFile">ローカルファイルの受信時の自動更新を有効にする場合はtrue</param>
    public DbBase64Data(string relatedVariableName, DbBase64Array source, bool shouldAutoUpdateRelatedFile) {
      RelatedVariableName = relatedVariableName;
      Source = source;
      // 変更時の処理のバインド
      RelatedFilePath.Changed += TryTestData;
      if (shouldAutoUpdateRelatedFile) {
        RelatedFilePath.Changed += TryUpdateRelatedFile;
      }
    }
    /// <summary>
    /// True when the name, the source, the source variable name, the indices or the file path is
    /// missing. A "*" path does not count as invalid here.
    /// </summary>
    public bool IsInvalid => string.IsNullOrEmpty(RelatedVariableName) || Source == null || string.IsNullOrEmpty(Source.VariableName) || 1 > Source.Indices.Length || string.IsNullOrEmpty(RelatedFilePath.Value);
    /// <summary>DBから読み取ったデータをローカルファイルシステムへ書き込む</summary>
    public void UpdateRelatedFile() {
      if (string.IsNullOrEmpty(RelatedFilePath.Value)) {
        throw MsgCode.IsEmpty.TryGetException("Der lokale Dateipfad");
      }
      if (NoLocalFileSystem) {
        throw MsgCode.NoLocalFileSystem.TryGetException("\"" + RelatedVariableName + "\" hat einen Wert \"*\".");
      }
      var fetched = Source.FetchBase64Source();
      // An empty fetch throws, so no file is written for it.
      if (1 > fetched.Length) {
        throw MsgCode.NullData.TryGetException();
      }
      new FileInfo(RelatedFilePath.Value).Write(fetched);
    }

    /// <summary>ローカルファイルのパス設定の変更に反応してローカルファイルを自動更新する</summary>
    void TryUpdateRelatedFile() => Ex.Try(() => {
      if (!HasData) {  // データがない場合はファイルを書き換えない
        return;
      }
      UpdateRelatedFile();
    });
    void TryTestData() => Ex.Try(() => {
      HasData = false;
      if (IsInvalid) {
        return;
      }
      HasData = Source.HasData();
    });
  }
}
