// Part of the Visual Studio stand-in: hands a plain class out as one of the served interop
// interfaces, forwarding each call to the plain class's member of the same name.
using System;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Services;

namespace VisualStudio
{
	public class Forward : RealProxy, IRemotingTypeInfo
	{
		private readonly object target;
		private readonly Type[] types;

		public Forward(object target, Type type, params Type[] alsoCastTo) : base(type)
		{
			this.target = target;
			this.types = alsoCastTo;
		}

		/// <summary>The target itself where it already is of the type, else a proxy for it.</summary>
		public static object Wrap(object target, Type type)
		{
			if (target == null || type.IsInstanceOfType(target))
				return target;
			return new Forward(target, type).GetTransparentProxy();
		}

		public string TypeName
		{
			get { return GetProxiedType().FullName; }
			set { }
		}

		public bool CanCastTo(Type type, object o)
		{
			if (type.IsAssignableFrom(GetProxiedType()))
				return true;
			foreach (Type also in types)
				if (type.IsAssignableFrom(also))
					return true;
			return false;
		}

		public override IMessage Invoke(IMessage msg)
		{
			if (msg is IConstructionCallMessage)
				return EnterpriseServicesHelper.CreateConstructionReturnMessage((IConstructionCallMessage)msg, (MarshalByRefObject)GetTransparentProxy());
			IMethodCallMessage call = (IMethodCallMessage)msg;
			object[] args = call.Args;
			Type returnType = ((MethodInfo)call.MethodBase).ReturnType;
			// a property's getter reads a field of that name where the plain class has one
			FieldInfo field = call.MethodName.StartsWith("get_") ? target.GetType().GetField(call.MethodName.Substring(4)) : null;
			if (field != null)
				return new ReturnMessage(Wrap(field.GetValue(target), returnType), args, args.Length, call.LogicalCallContext, call);
			foreach (MethodInfo method in target.GetType().GetMethods())
			{
				if (method.Name != call.MethodName || method.GetParameters().Length != args.Length)
					continue;
				try
				{
					object result = method.Invoke(target, args);
					return new ReturnMessage(Wrap(result, returnType), args, args.Length, call.LogicalCallContext, call);
				}
				catch (TargetInvocationException e)
				{
					return new ReturnMessage(e.InnerException, call);
				}
			}
			return new ReturnMessage(new NotImplementedException(call.MethodBase.DeclaringType.Name + "." + call.MethodName), call);
		}
	}
}
