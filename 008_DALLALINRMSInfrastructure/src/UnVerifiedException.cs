/*
 * Exception that carries format arguments beside its message; the base Message keeps the
 * unformatted text, and the arguments are only stored.
 */
using System;

namespace DALLALIN.RMS.Infrastructure
{
	public class UnVerifiedException : Exception
	{
		public object[] MessageFormatArgs {
			get {
				return _messageFormatArgs;
			}
		}
		private object[] _messageFormatArgs = new object[0];

		public UnVerifiedException() {

		}
		public UnVerifiedException(string message) : base(message){

		}
		public UnVerifiedException(string message, params object[] messageFormatArgs)
			: this(message) {
			_messageFormatArgs = messageFormatArgs;
			// A null argument array is swapped for an empty one, so MessageFormatArgs is never
			// null.
			if(_messageFormatArgs == null) {
				_messageFormatArgs = new object[0];
			}
		}
	}
}
