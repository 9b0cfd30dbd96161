/*
 * Client side of a remote-call scheme. A ClientObject bound to a controller is the target; a
 * ClientObjectCall collects exactly paramCount arguments and sends itself through that controller;
 * ClientObjectResponce carries the outcome tagged with a call id and a kind. When a bound
 * ClientObject is finalized, it sends a zero-argument call under a reserved method name.
 */
using System;

namespace Dravelin.SharedCore.Serialization
{
	public class ClientObject
	{
		[NonSerializable]
		internal IClientObjectController controller = null;
		public long   id;
		private static string DestructorName = "__~delete__";
		
		~ClientObject()
		{
			if (controller != null) {
				// Goes straight to controller.MakeCall rather than through Call(), so no
				// argument-count check runs. This runs on the finalizer thread.
				ClientObjectCall call = new ClientObjectCall(this, DestructorName, 0);
				controller.MakeCall(call);
			}
		}
	}

	[SerializedName("RemoteMethodCall")]
	public class ClientObjectCall
	{
		[SerializedName("object")]
		public ClientObject obj;
		public long callId;
		public string methodName;
		[SerializedName("params")]
		public object[] parameters;
		[NonSerializable]
		private int paramsAdded;

		public ClientObjectCall(ClientObject clientObject, string method, int paramCount)
		{
			obj = clientObject;
			methodName = method;
			parameters = new object[paramCount];
		}

		public void AddParam(object param) 
		{
			// Arguments fill the parameters array in order. For example, with paramCount 2, a
			// third AddParam throws ProxyException.
			if (paramsAdded >= parameters.Length) 
			{
				throw new ProxyException("To many arguments");
			}
			parameters[paramsAdded++] = param;
		}

		public object Call()
		{
			if (obj.controller != null) 
			{
				// Exactly paramCount arguments must have been added before sending. An unbound
				// object, one with a null controller, throws instead.
				if (paramsAdded != parameters.Length) {
					throw new ProxyException("Not enough arguments");
				}
				return obj.controller.MakeCall(this);
			} 
			else 
			{
				throw new Exception("");
			}
		}
	}

	[SerializedName("RemoteMethodResponse")]
	public class ClientObjectResponce
	{
		public long callId;

		public ResponceType type;
		
		public enum ResponceType 
		{ 
			Normal, 
			Exceptional,
			DynamicExceptional
		};

		public object result;
	}
}
