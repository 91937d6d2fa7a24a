/*
 * Defines the program's message codes as one enum whose members carry their texts in attributes.
 * Each member has a German and an English LangFor text, and some also have a MemberFor naming an
 * exception type. The using directives for System, System.IO and System.Security.Authentication
 * let those typeof arguments resolve, such as FileNotFoundException and AuthenticationException.
 * Each value is written as the block base plus an explicit index. The indexes run without gaps
 * from 0 to 80, so the last code is 0x30000050. Texts with {0} or {1} expect that many arguments;
 * texts without placeholders take none.
 */
using System;
using System.IO;
using System.Security.Authentication;

namespace RalvaZo.Models.Data;

/// <summary>
/// Message codes in one block starting at 0x30000000, so each code is that base plus an index;
/// DebugFoundBug is 0x30000000 and DeleteDbImageConfirmation is 0x30000048. Never renumber or reuse
/// an index, because the numeric value is the identity of a message.
/// </summary>
public enum MsgCode
{
	/// <summary>
	/// Each code carries one LangFor per language. Placeholders such as {0} must appear in every
	/// translation, or formatting will drop or reject arguments for that language.
	/// </summary>
	[LangFor("de", "Diese Nachricht dient nur zur Fehlersuche. Es bedeutet, dass Sie auf einen Fehler gestoßen sind, wenn Sie diese Nachricht sehen")]
	[LangFor("en", "This message is only for debug. It means you met a bug if you see this message")]
	[MemberFor(typeof(StacktraceException))]
	DebugFoundBug = 0x30000000 + 0,

	/// <summary>
	/// MemberFor links a code to the exception type it is raised with. Codes without it have no
	/// fixed exception type.
	/// </summary>
	[LangFor("de", "Diese Nachricht wird nur für einen nicht erreichbaren Codebereich verwendet. Es bedeutet, dass Sie auf einen Fehler gestoßen sind, wenn Sie diese Nachricht sehen")]
	[LangFor("en", "This message is only used for an unreachable code area. It means you met a bug if you see this message")]
	[MemberFor(typeof(StacktraceNotImplementedException))]
	IgnoredImplementation = 0x30000000 + 1,

	/// <summary>
	/// Index 2 gives 0x30000002. UnkonwnError shares StacktraceException with DebugFoundBug, so the
	/// exception type alone cannot tell these two codes apart.
	/// </summary>
	[LangFor("de", "Unbekannter Fehler")]
	[LangFor("en", "Unknown error")]
	[MemberFor(typeof(StacktraceException))]
	UnkonwnError = 0x30000000 + 2,

	/// <summary>
	/// Takes two arguments: {0} is the place where the error happened and {1} is the error code.
	/// </summary>
	[LangFor("de", "Ein Fehler ist in {0} aufgetreten. Fehlercode:{1}")]
	[LangFor("en", "An error has occurred in {0}. Error code:{1}")]
	[MemberFor(typeof(NotSupportedException))]
	ErrorCodeOccurred = 0x30000000 + 3,

	/// <summary>
	/// Both OperationNotSupported and ErrorCodeOccurred map to NotSupportedException.
	/// OperationNotSupported takes one argument, {0}, which is the operation, shown in parentheses.
	/// </summary>
	[LangFor("de", "Der Vorgang({0}) wird nicht unterstützt")]
	[LangFor("en", "The operation({0}) is not Supported")]
	[MemberFor(typeof(NotSupportedException))]
	OperationNotSupported = 0x30000000 + 4,

	/// <summary>
	/// {0} receives the name of the object that was used after disposal. This is the only code tied
	/// to ObjectDisposedException.
	/// </summary>
	[LangFor("de", "{0} ist bereits entsorgt")]
	[LangFor("en", "{0} is already disposed")]
	[MemberFor(typeof(ObjectDisposedException))]
	IsDisposed = 0x30000000 + 5,

	/// <summary>
	/// The codes from IsNull through IsForbidden (indexes 6 to 10, 0x30000006 to 0x3000000A) each
	/// take one subject as {0} and have no MemberFor.
	/// </summary>
	[LangFor("de", "{0} ist Null")]
	[LangFor("en", "{0} is null")]
	IsNull = 0x30000000 + 6,

	[LangFor("de", "{0} ist leer")]
	[LangFor("en", "{0} is empty")]
	IsEmpty = 0x30000000 + 7,

	[LangFor("de", "{0} ist ungültig")]
	[LangFor("en", "{0} is invalid")]
	IsInvalid = 0x30000000 + 8,

	[LangFor("de", "{0} passt nicht zusammen")]
	[LangFor("en", "{0} is mismatched")]
	IsMismatched = 0x30000000 + 9,

	[LangFor("de", "{0} ist verboten")]
	[LangFor("en", "{0} is forbidden")]
	IsForbidden = 0x30000000 + 10,

	/// <summary>
	/// Two placeholders, in the same order in both languages, even where the German word order
	/// differs.
	/// </summary>
	[LangFor("de", "{0} als {1} verwenden")]
	[LangFor("en", "Use {0} as {1}")]
	UseAs = 0x30000000 + 11,

	/// <summary>
	/// {0} is the source and {1} is the target. Both languages keep this order, so one argument
	/// list serves both texts.
	/// </summary>
	[LangFor("de", "{0} in {1} umwandeln")]
	[LangFor("en", "Convert {0} to {1}")]
	ConvertTo = 0x30000000 + 12,

	/// <summary>
	/// {0} follows the word "error" with no space in either language, so any separator must be part
	/// of the argument itself.
	/// </summary>
	[LangFor("de", "OpenSSL-Fehler{0}")]
	[LangFor("en", "OpenSSL error{0}")]
	OpenSSLError = 0x30000000 + 13,

	[LangFor("de", "Kann keine Instanz für {0} erstellen")]
	[LangFor("en", "Cannot create an instance for {0}")]
	CannotCreateInstance = 0x30000000 + 14,

	/// <summary>
	/// The whole action is passed in as {0}, so the text supplies only the word "Cannot".
	/// </summary>
	[LangFor("de", "Kann nicht {0}")]
	[LangFor("en", "Cannot {0}")]
	Cannot = 0x30000000 + 15,

	[LangFor("de", "{0} kann nicht gefunden werden")]
	[LangFor("en", "{0} can not be found")]
	NotFound = 0x30000000 + 16,

	[LangFor("de", "{0} wurde nicht angegeben")]
	[LangFor("en", "{0} was not specified")]
	NotSpecified = 0x30000000 + 17,

	/// <summary>
	/// The file name sits inside escaped quotes. FileNotFound is the only code tied to
	/// FileNotFoundException, while the next code, CannotOpenFile, takes no argument.
	/// </summary>
	[LangFor("de", "Die Datei \"{0}\" kann nicht gefunden werden")]
	[LangFor("en", "The file \"{0}\" can not be found")]
	[MemberFor(typeof(FileNotFoundException))]
	FileNotFound = 0x30000000 + 18,

	[LangFor("de", "Datei nicht gefunden oder konnte nicht geöffnet werden")]
	[LangFor("en", "File not found or could not be opened")]
	CannotOpenFile = 0x30000000 + 19,

	/// <summary>
	/// Indexes 20 to 22 describe PDF and password failures without placeholders, so they are
	/// formatted with no arguments.
	/// </summary>
	[LangFor("de", "Datei nicht im PDF-Format oder beschädigt")]
	[LangFor("en", "File not in PDF format or corrupted")]
	InvalidPdfFormat = 0x30000000 + 20,

	[LangFor("de", "Passwort erforderlich oder falsches Passwort")]
	[LangFor("en", "Password required or incorrect password")]
	PasswordProtected = 0x30000000 + 21,

	[LangFor("de", "Nicht unterstütztes Sicherheitsschema")]
	[LangFor("en", "Unsupported security scheme")]
	UnsupportedSecurityScheme = 0x30000000 + 22,

	/// <summary>
	/// This is a status text rather than an error: 23 gives 0x30000017.
	/// </summary>
	[LangFor("de", "Bild wird geladen...")]
	[LangFor("en", "Image is loading...")]
	ImageIsLoading = 0x30000000 + 23,

	/// <summary>
	/// {0} is the value and {1} is the range it must fall within.
	/// </summary>
	[LangFor("de", "{0} ist außerhalb des Bereichs {1}")]
	[LangFor("en", "{0} is out of range {1}")]
	[MemberFor(typeof(ArgumentOutOfRangeException))]
	OutOfRange = 0x30000000 + 24,

	/// <summary>
	/// Index 25 gives 0x30000019. The text takes no argument, so it does not say which input held
	/// the extra point.
	/// </summary>
	[LangFor("de", "Eine Dezimalstelle kann nur eine Dezimalstelle haben")]
	[LangFor("en", "A decimal can only have one decimal point")]
	DecimalPointMismatch = 0x30000000 + 25,

	/// <summary>
	/// {0} receives the name of the current character encoding.
	/// </summary>
	[LangFor("de", "Programmcode kann nur gespeichert werden, wenn die Zeichenkodierung Windows-1252 ist. Aktuelle Zeichenkodierung ist {0}")]
	[LangFor("en", "Program code can only be saved if the character encoding is Windows-1252. Current character encoding is {0}")]
	ProgramCodeCharsetMismath = 0x30000000 + 26,

	/// <summary>
	/// Index 27 gives 0x3000001B. Like the other parsing messages, it takes no argument and no
	/// exception type.
	/// </summary>
	[LangFor("de", "Die rechte eckige Klammer fehlt")]
	[LangFor("en", "The right square bracket is missing")]
	RightSquareBracketMissing = 0x30000000 + 27,

	[LangFor("de", "Die Sicherheitsstufe ist ungültig")]
	[LangFor("en", "The security level is invalid")]
	SecurityLevelInvalid = 0x30000000 + 28,

	/// <summary>
	/// {0} is the database type as given. It appears in quotes in both languages, so an empty value
	/// still shows as "".
	/// </summary>
	[LangFor("de", "Der Datenbanktyp \"{0}\" ist ungültig")]
	[LangFor("en", "The database type \"{0}\" is invalid")]
	DbApiInvalid = 0x30000000 + 29,

	/// <summary>
	/// Indexes 30 to 33 cover the naming rules for Mumps variables and globals. None of them takes
	/// an argument.
	/// </summary>
	[LangFor("de", "Der Name einer Mumps-Variable muss mit einem Buchstaben oder einem Prozentzeichen beginnen")]
	[LangFor("en", "A Mumps variable name must begin with a letter or percent sign")]
	MumpsVariableNameFirstCharInvalid = 0x30000000 + 30,

	[LangFor("de", "Der Name der Mumps-Variable fehlt")]
	[LangFor("en", "The name of mumps variable is missing")]
	MumpsVariableNameMissing = 0x30000000 + 31,

	[LangFor("de", "Der Name der Mumps-Global fehlt")]
	[LangFor("en", "The name of mumps global is missing")]
	MumpsGlobalNameMissing = 0x30000000 + 32,

	[LangFor("de", "Die Array-Indizes müssen durch ',' getrennt werden.")]
	[LangFor("en", "The array indices need to be separated by ','")]
	MumpsArrayIndiceCommaMissging = 0x30000000 + 33,

	/// <summary>
	/// Indexes 34 to 39 (0x30000022 to 0x30000027) each report one missing setting, and none of
	/// them takes an argument.
	/// </summary>
	[LangFor("de", "Das Global fehlt")]
	[LangFor("en", "The global is missing")]
	GlobalMissing = 0x30000000 + 34,

	[LangFor("de", "Die System-UCI fehlt")]
	[LangFor("en", "The system UCI is missing")]
	SystemUciMissing = 0x30000000 + 35,

	[LangFor("de", "Der Benutzername fehlt")]
	[LangFor("en", "The username is missing")]
	UsernameMissing = 0x30000000 + 36,

	[LangFor("de", "Das Passwort fehlt ")]
	[LangFor("en", "The password is missing")]
	PasswordMissing = 0x30000000 + 37,

	[LangFor("de", "Der Dateiname fehlt")]
	[LangFor("en", "The file name is missing")]
	FilenameMissing = 0x30000000 + 38,

	[LangFor("de", "Die GT.M-Version fehlt")]
	[LangFor("en", "The GT.M version is missing")]
	GtmVersionMissing = 0x30000000 + 39,

	/// <summary>
	/// {0} names what could not be accessed. Without that argument, the text is incomplete.
	/// </summary>
	[LangFor("de", "Fehler beim Zugriff auf {0}")]
	[LangFor("en", "Failed to access {0}")]
	FailedToAccess = 0x30000000 + 40,

	[LangFor("de", "Kann keine Daten senden")]
	[LangFor("en", "Cannot send data")]
	CannotSendData = 0x30000000 + 41,

	[LangFor("de", "Kann keine Daten lesen")]
	[LangFor("en", "Cannot read data")]
	CannotReadData = 0x30000000 + 42,

	/// <summary>
	/// Unlike CannotSendData and CannotReadData just above, this code appends {0} after the text.
	/// It can carry extra detail about the write.
	/// </summary>
	[LangFor("de", "Kann nicht alle daten schreiben {0}")]
	[LangFor("en", "Cannot write all data {0}")]
	CannotWriteData = 0x30000000 + 43,

	[LangFor("de", "Uhrzeit kann nicht vom Server abgerufen werden")]
	[LangFor("en", "Cannot get time from server")]
	CannotGetServerTime = 0x30000000 + 44,

	[LangFor("de", "Das Bild kann nicht hinzugefügt werden")]
	[LangFor("en", "The image cannot be added")]
	CannotAddImage = 0x30000000 + 45,

	[LangFor("de", "Die Datei kann nicht hinzugefügt werden")]
	[LangFor("en", "The file cannot be added")]
	CannotAddFile = 0x30000000 + 46,

	[LangFor("de", "Die Kamera kann nicht gestartet werden")]
	[LangFor("en", "Cannot start camera")]
	CannotStartCamera = 0x30000000 + 47,

	[LangFor("de", "Die Unterschrift kann nicht gespeichert werden")]
	[LangFor("en", "Cannot save the Signature")]
	CannotSaveSignature = 0x30000000 + 48,

	[LangFor("de", "Das Bild kann nicht gespeichert werden")]
	[LangFor("en", "Cannot Save the image")]
	CannotSaveImage = 0x30000000 + 49,

	/// <summary>
	/// Indexes 50 to 53 are all tied to AuthenticationException. Handling that type therefore also
	/// covers security-level tests and license checks.
	/// </summary>
	[LangFor("de", "Der Test der Sicherheitsstufe ist fehlgeschlagen")]
	[LangFor("en", "The test of security level failed")]
	[MemberFor(typeof(AuthenticationException))]
	SecurityLevelTestFailed = 0x30000000 + 50,

	[LangFor("de", "Authentifizierung fehlgeschlagen")]
	[LangFor("en", "Authentication failed")]
	[MemberFor(typeof(AuthenticationException))]
	AuthenticationFailed = 0x30000000 + 51,

	[LangFor("de", "Prüfung der Lizenz fehlgeschlagen")]
	[LangFor("en", "License check failed")]
	[MemberFor(typeof(AuthenticationException))]
	LicenceCheckFailed = 0x30000000 + 52,

	[LangFor("de", "Die Authentifizierungsinformationen fehlen oder sind ungültig")]
	[LangFor("en", "The authentication information is either missing or invalid")]
	[MemberFor(typeof(AuthenticationException))]
	AuthenticationInformationMissingOrInvalid = 0x30000000 + 53,

	/// <summary>
	/// NoConnection has no MemberFor, although the authentication codes around it do.
	/// </summary>
	[LangFor("de", "Keine Verbindung")]
	[LangFor("en", "No connection")]
	NoConnection = 0x30000000 + 54,

	[LangFor("de", "Nicht eingeloggt")]
	[LangFor("en", "Not logged in")]
	[MemberFor(typeof(AuthenticationException))]
	NoAuthentication = 0x30000000 + 55,

	/// <summary>
	/// {0} is the security level, shown in parentheses. The code is tied to
	/// AuthenticationException, like NoAuthentication just before it.
	/// </summary>
	[LangFor("de", "Keine Authentifizierung für Sicherheitsstufe({0})")]
	[LangFor("en", "No authentication for security level({0})")]
	[MemberFor(typeof(AuthenticationException))]
	NoAuthenticationForSecurityLevel = 0x30000000 + 56,

	/// <summary>
	/// {0} is the UCI name, in quotes. This code has no exception type, whereas
	/// UciAuthenticationFailed at 69 does.
	/// </summary>
	[LangFor("de", "Keine solche UCI \"{0}\"")]
	[LangFor("en", "No such UCI \"{0}\"")]
	NoSuchUci = 0x30000000 + 57,

	/// <summary>
	/// Indexes 58 to 64 are "No ..." messages without placeholders or exception types.
	/// </summary>
	[LangFor("de", "Keine Kamera gefunden")]
	[LangFor("en", "No camera found")]
	NoCamera = 0x30000000 + 58,

	[LangFor("de", "Keine Parameter")]
	[LangFor("en", "No parameters")]
	NoParameters = 0x30000000 + 59,

	[LangFor("de", "Kein Bild gefunden")]
	[LangFor("en", "No image found")]
	NoImageFound = 0x30000000 + 60,

	[LangFor("de", "Kein PDF gefunden")]
	[LangFor("en", "No PDF found")]
	NoPdfFound = 0x30000000 + 61,

	[LangFor("de", "Kein Bild erhalten")]
	[LangFor("en", "No image received")]
	NoImageReceived = 0x30000000 + 62,

	[LangFor("de", "Kein freier Nutzer verfügbar")]
	[LangFor("en", "No free user available")]
	NoFreeUser = 0x30000000 + 63,

	[LangFor("de", "Kein freier Aktivierungsschlüssel verfügbar")]
	[LangFor("en", "No free activation key available")]
	NoFreeActivationKey = 0x30000000 + 64,

	/// <summary>
	/// The embedded \n line breaks are part of the text and must be kept in every translation.
	/// </summary>
	[LangFor("de", "Eine neuere Version der Serversoftware wird benötigt.\nDiese ist mit der jetzigen Software nicht kompatibel.\nBitte führen Sie auf Ihrem Server ein Datenbank-Update durch")]
	[LangFor("en", "A newer version of the server software is required.\nThis is not compatible with the current software.\nPlease perform a database update on your server")]
	ServerSoftwareUpdateRequired = 0x30000000 + 65,

	/// <summary>
	/// Indexes 66 to 68 describe faults in the server's reply. They take no arguments and have no
	/// MemberFor.
	/// </summary>
	[LangFor("de", "Der Server hat falsches Datenformat geantwortet")]
	[LangFor("en", "The server replied in the wrong data format")]
	ServerRespondedWrongFormat = 0x30000000 + 66,

	[LangFor("de", "Der Server hat mit einem Fehlerflag geantwortet")]
	[LangFor("en", "The server responded an error flag")]
	ServerRespondedErrorFlag = 0x30000000 + 67,

	[LangFor("de", "Es gibt kein Fehlertrennzeichen in der Serverantwort")]
	[LangFor("en", "There is no error delimiter in the server response")]
	ServerRespondedNoErrorDelimiter = 0x30000000 + 68,

	/// <summary>
	/// {0} is the UCI name. The text stays vague about whether the credentials or a locked account
	/// caused the failure.
	/// </summary>
	[LangFor("de", "Authentifizierung in UCI \"{0}\" fehlgeschlagen. Möglicherweise sind Ihre Authentifizierungsinformationen falsch oder Ihr Konto ist gesperrt")]
	[LangFor("en", "Authentication failed in UCI \"{0}\". Maybe your authentication information is incorrect or your account is locked")]
	[MemberFor(typeof(AuthenticationException))]
	UciAuthenticationFailed = 0x30000000 + 69,

	/// <summary>
	/// Grouped under AuthenticationException although it describes a timeout, so callers catching
	/// that type also get this code.
	/// </summary>
	[LangFor("de", "Zeitüberschreitung der Verbindung")]
	[LangFor("en", "Connection timed out")]
	[MemberFor(typeof(AuthenticationException))]
	ConnectionTimedout = 0x30000000 + 70,

	/// <summary>
	/// CardReaderNotSelected and SmartCardNotSelected (78) are the two codes tied to
	/// InvalidOperationException.
	/// </summary>
	[LangFor("de", "Der Kartenleser ist nicht ausgewählt")]
	[LangFor("en", "The card reader is not selected")]
	[MemberFor(typeof(InvalidOperationException))]
	CardReaderNotSelected = 0x30000000 + 71,

	/// <summary>
	/// A confirmation question rather than an error; show it with a Yes/No level.
	/// </summary>
	[LangFor("de", "Sind Sie sicher, dass Sie das Bild aus der Datenbank löschen?")]
	[LangFor("en", "Are you sure to delete the image from database?")]
	DeleteDbImageConfirmation = 0x30000000 + 72,

	/// <summary>
	/// Index 73 gives 0x30000049, the first code after DeleteDbImageConfirmation. {0} is appended
	/// after the colon.
	/// </summary>
	[LangFor("de", "Das Modell ist Null: {0}")]
	[LangFor("en", "The model is null: {0}")]
	ModelNullError = 0x30000000 + 73,

	/// <summary>
	/// {0} is the type that was found and {1} is the type it must match. This is the only code tied
	/// to InvalidCastException.
	/// </summary>
	[LangFor("de", "Der Typ {0} passt nicht zu {1}")]
	[LangFor("en", "The type {0} does not match {1}")]
	[MemberFor(typeof(InvalidCastException))]
	TypeMismatch = 0x30000000 + 74,

	/// <summary>
	/// No argument is taken. Compare ModelNullError, which names the model through {0}.
	/// </summary>
	[LangFor("de", "Keine Daten")]
	[LangFor("en", "No data")]
	NullData = 0x30000000 + 75,

	/// <summary>
	/// {0} follows the first sentence and can carry a further explanation in the same language as
	/// the text.
	/// </summary>
	[LangFor("de", "Das lokale Dateisystem ist deaktiviert. {0}")]
	[LangFor("en", "The local file system is disabled. {0}")]
	NoLocalFileSystem = 0x30000000 + 76,

	/// <summary>
	/// Unlike FileNotFound, this text does not quote the path in {0}.
	/// </summary>
	[LangFor("de", "Der Bildpfad {0} ist ungültig")]
	[LangFor("en", "The image path {0} is invalid")]
	DbImagePathInvalid = 0x30000000 + 77,

	[LangFor("de", "Die Karte ist nicht ausgewählt")]
	[LangFor("en", "The card is not selected")]
	[MemberFor(typeof(InvalidOperationException))]
	SmartCardNotSelected = 0x30000000 + 78,

	/// <summary>
	/// This is the third code tied to NotSupportedException, after ErrorCodeOccurred and
	/// OperationNotSupported. {0} names the file type.
	/// </summary>
	[LangFor("de", "Der Dateityp wird nicht unterstützt: {0}")]
	[LangFor("en", "The file type is not supported: {0}")]
	[MemberFor(typeof(NotSupportedException))]
	FileTypeNotSupported = 0x30000000 + 79,

	/// <summary>
	/// Index 80 gives 0x30000050, the highest value in the block, so the next new code would be 81,
	/// or 0x30000051. {0} is the quoted file name and {1} is the format it was loaded as.
	/// </summary>
	[LangFor("de", "Die Datei \"{0}\" kann nicht geladen werden, das Format wird wahrscheinlich nicht als {1} unterstützt")]
	[LangFor("en", "Unable to load the file \"{0}\", the format is probably not supported as {1}")]
	UnableToLoadFileTheFormatIsProbablyNotSupported = 0x30000000 + 80,
}
