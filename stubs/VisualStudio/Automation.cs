// Stand-in for Visual Studio (a host program that is not rebuilt): the automation objects that
// 001 reaches, as transparent proxies whose called members are given by name; any other member
// throws NotImplementedException.
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace VisualStudio
{
    internal class Automation : RealProxy, IRemotingTypeInfo
    {
        private readonly Dictionary<string, Func<object[], object>> members;

        private Automation(Type type, Dictionary<string, Func<object[], object>> members) : base(type)
        {
            this.members = members;
        }

        /// <summary>An object of interface T whose members (get_X, set_X, methods) are these.</summary>
        internal static T Create<T>(Dictionary<string, Func<object[], object>> members)
        {
            return (T)new Automation(typeof(T), members).GetTransparentProxy();
        }

        public string TypeName { get; set; }

        /// <summary>The automation objects are cast between their interfaces, as COM objects are.</summary>
        public bool CanCastTo(Type fromType, object o)
        {
            return fromType.IsInterface;
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            Func<object[], object> member;
            if (!members.TryGetValue(call.MethodName, out member))
            {
                return new ReturnMessage(new NotImplementedException(call.MethodName), call);
            }
            try
            {
                object result = member(call.Args);
                bool isVoid = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType == typeof(void);
                return new ReturnMessage(isVoid ? null : result, null, 0, call.LogicalCallContext, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }
    }
}
