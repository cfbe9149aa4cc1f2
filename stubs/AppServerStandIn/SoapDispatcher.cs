// A stand-in for the configuration server: the SOAP 1.1 dispatcher. It reads the document/literal
// wrapped request that a WCF BasicHttpBinding client sends for a contract interface, invokes the
// in-memory implementation and writes the wrapped response (or a SOAP fault).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Text;
using System.Xml;

namespace ScoutConfig.AppServerStandIn
{
    /// <summary>
    /// Operations are found by their SOAPAction (the OperationContract's Action). As WCF's default
    /// format has it, the request body is one element named after the operation, in the contract's
    /// namespace, holding one element per parameter (named by MessageParameter or the parameter
    /// itself, same namespace), each written by DataContractSerializer; the reply is
    /// {Operation}Response holding {Operation}Result.
    /// </summary>
    public sealed class SoapDispatcher
    {
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly object implementation;
        private readonly string ns;
        private readonly Dictionary<string, MethodInfo> operations = new Dictionary<string, MethodInfo>();

        public SoapDispatcher(Type contract, object implementation)
        {
            this.implementation = implementation;
            var service = contract.GetCustomAttribute<ServiceContractAttribute>();
            ns = service?.Namespace ?? "http://tempuri.org/";
            var name = service?.Name ?? contract.Name;
            foreach (var method in contract.GetMethods())
            {
                var operation = method.GetCustomAttribute<OperationContractAttribute>();
                if (operation != null)
                    operations[operation.Action ?? ns + name + "/" + method.Name] = method;
            }
        }

        /// <summary>Handles one request body; returns the HTTP status and the reply envelope.</summary>
        public int Dispatch(string action, byte[] request, out byte[] reply)
        {
            if (!operations.TryGetValue(action, out var method))
            {
                reply = Fault("a:ActionNotSupported", "http://schemas.microsoft.com/ws/2005/05/addressing/none",
                    $"The message with Action '{action}' cannot be processed at the receiver.");
                return 500;
            }
            try
            {
                var result = method.Invoke(implementation, ReadArguments(method, request));
                reply = Envelope(writer =>
                {
                    writer.WriteStartElement(method.Name + "Response", ns);
                    if (method.ReturnType != typeof(void))
                        new DataContractSerializer(method.ReturnType, method.Name + "Result", ns).WriteObject(writer, result);
                    writer.WriteEndElement();
                });
                return 200;
            }
            catch (Exception e)
            {
                var error = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                // Any exception from the operation becomes an s:Client fault that carries its own
                // message; a WCF service with default settings instead answers with an
                // InternalServiceFault code and a generic text, unless exception details are
                // turned on.
                reply = Fault("s:Client", null, error.Message);
                return 500;
            }
        }

        private object[] ReadArguments(MethodInfo method, byte[] request)
        {
            var parameters = method.GetParameters();
            var names = parameters.Select(p => p.GetCustomAttribute<MessageParameterAttribute>()?.Name ?? p.Name).ToList();
            var arguments = parameters.Select(p => p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
            // Reads with no size quotas, whereas a WCF BasicHttpBinding endpoint with default
            // settings refuses messages over 65536 bytes and strings over 8192 characters.
            using (var reader = XmlDictionaryReader.CreateTextReader(request, XmlDictionaryReaderQuotas.Max))
            {
                reader.ReadStartElement("Envelope", SoapNs);
                if (reader.IsStartElement("Header", SoapNs))
                    reader.Skip();
                reader.ReadStartElement("Body", SoapNs);
                reader.MoveToContent();
                if (reader.IsEmptyElement)
                    return arguments;
                reader.ReadStartElement(method.Name, ns);
                while (reader.MoveToContent() == XmlNodeType.Element)
                {
                    var index = reader.NamespaceURI == ns ? names.IndexOf(reader.LocalName) : -1;
                    if (index < 0)
                    {
                        reader.Skip();
                        continue;
                    }
                    arguments[index] = new DataContractSerializer(parameters[index].ParameterType, names[index], ns).ReadObject(reader, false);
                }
            }
            return arguments;
        }

        private static byte[] Fault(string code, string codeNs, string text)
        {
            return Envelope(writer =>
            {
                writer.WriteStartElement("s", "Fault", SoapNs);
                writer.WriteStartElement("faultcode");
                if (codeNs != null)
                    writer.WriteAttributeString("xmlns", "a", null, codeNs);
                writer.WriteString(code);
                writer.WriteEndElement();
                writer.WriteElementString("faultstring", text);
                writer.WriteEndElement();
            });
        }

        private static byte[] Envelope(Action<XmlDictionaryWriter> writeBody)
        {
            var stream = new MemoryStream();
            using (var writer = XmlDictionaryWriter.CreateTextWriter(stream, new UTF8Encoding(false), false))
            {
                writer.WriteStartElement("s", "Envelope", SoapNs);
                writer.WriteStartElement("s", "Body", SoapNs);
                writeBody(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            return stream.ToArray();
        }
    }
}
