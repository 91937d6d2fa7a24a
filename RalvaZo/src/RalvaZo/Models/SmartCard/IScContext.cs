/*
 * Smart card context operations that return ScError codes: establish a context handle, check,
 * cancel or release it, list readers, wait on reader state changes and connect to a card. Handles
 * are native-sized integers that later calls take back.
 */
namespace RalvaZo.Models.SmartCard;

public interface IScContext
{
	ScError Establish(ScScope scope, nint reserved1, nint reserved2, out nint context);
	ScError Release(nint context);
	ScError IsValid(nint context);
	ScError Cancel(nint context);
	ScError ListReaders(nint context, string[] groups, out string[] readers);
	ScError GetStatusChange(nint context, nint timeout, ScReaderState[] rgReaderStates);
	ScError ConnectReader(nint context, string reader, ScShareMode shareMode, ScProtocol preferredProtocols, out nint card, out ScProtocol activedProtocol);
}
