/*
 * Event arguments carrying one settable value of any type.
 */
using System;

namespace MediaAssistant.EventArguments {
	public class GenericEventArgs<T> : EventArgs {
		public T Data { get; set; }

		public GenericEventArgs(T data) {
			Data = data;
		}

		public GenericEventArgs() { }
	}
}
