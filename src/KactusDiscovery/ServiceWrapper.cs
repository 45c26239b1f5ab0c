/*
 * Builds a typed WCF client channel over net.tcp with transport security. Before the channel is
 * created, Apply swaps each operation's data-contract serializer behavior for one that adds that
 * operation's known types to the serializer's list. The order matters because the behaviors are
 * read when CreateChannel builds the channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace KactusDiscovery
{
	public class ServiceWrapper<T>
	{
		public T Channel { get; private set; }

		//direccion: host:puerto del servidor de aplicaciones; servicio: nombre del servicio
		public ServiceWrapper(string direccion, string servicio)
		{
			var binding = new NetTcpBinding(SecurityMode.Transport);
			// Both limits are raised to int.MaxValue so large replies get through the default
			// quotas.
			binding.MaxReceivedMessageSize = int.MaxValue;
			binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
			var factory = new ChannelFactory<T>(binding, new EndpointAddress("net.tcp://" + direccion + "/" + servicio));
			KnownTypesBehavior.Apply(factory.Endpoint.Contract);
			Channel = factory.CreateChannel();
		}
	}

	//Mono ignora los ServiceKnownType de las operaciones sincronas: se agregan al serializador
	public class KnownTypesBehavior : DataContractSerializerOperationBehavior
	{
		private OperationDescription operation;

		public KnownTypesBehavior(OperationDescription operation) : base(operation)
		{
			this.operation = operation;
		}

		public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes)
		{
			// Union drops a type that appears in both lists.
			return base.CreateSerializer(type, name, ns, knownTypes.Union(operation.KnownTypes).ToList());
		}

		public static void Apply(ContractDescription contract)
		{
			foreach (var operation in contract.Operations)
			{
				// Removing first leaves a single serializer behavior on the operation.
				operation.Behaviors.Remove<DataContractSerializerOperationBehavior>();
				operation.Behaviors.Add(new KnownTypesBehavior(operation));
			}
		}
	}
}
