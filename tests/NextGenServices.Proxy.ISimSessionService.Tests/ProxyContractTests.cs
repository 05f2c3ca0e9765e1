/*
 * Checks that the client proxy's WCF contract and the service contract describe the same wire
 * messages. ContractDescription is built for both interfaces, and their names and namespaces must
 * match. Describe then reduces each operation to text: its name, each message's direction, action,
 * wrapper element, body part names and return value name, and then its fault actions in sorted
 * order. The texts are compared per operation name.
 */
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Description;
using Xunit;
using Client = NextGenServices.Proxy.ISimSessionService.SimSessionService;
using Service = NextGenServices.Contract.ISimSessionService;

namespace NextGenServices.Proxy.ISimSessionService.Tests
{
    public class ProxyContractTests
    {
        /// <summary>
        /// What the client's SimSessionClient sends (the proxy's contract) is what the service
        /// contract answers: the same contract, and per operation the same name, request and reply
        /// actions and body elements, and fault actions.
        /// </summary>
        [Fact]
        public void ProxyAndServiceContractAgreePerOperation()
        {
            // The client class is passed as the implementing type alongside the proxy interface.
            var proxy = ContractDescription.GetContract(typeof(Client.ISimSession), typeof(Client.SimSessionClient));
            var service = ContractDescription.GetContract(typeof(Service.ISimSession));

            Assert.Equal(proxy.Name, service.Name);
            Assert.Equal(proxy.Namespace, service.Namespace);

            // ToDictionary throws on a duplicate operation name, so overloaded names would fail
            // here.
            var proxyOperations = proxy.Operations.ToDictionary(o => o.Name, Describe);
            var serviceOperations = service.Operations.ToDictionary(o => o.Name, Describe);
            // Both name sets are sorted, so declaration order doesn't matter, and an operation on
            // only one side fails.
            Assert.Equal(proxyOperations.Keys.OrderBy(n => n), serviceOperations.Keys.OrderBy(n => n));
            foreach (var operation in serviceOperations)
            {
                Assert.Equal(proxyOperations[operation.Key], operation.Value);
            }
        }

        /// <summary>
        /// The result has one line per item. For an operation Op with one input message, the lines
        /// are "Op", then "Input &lt;action&gt; Op(a, b) ", then a line per fault. A null return
        /// value adds nothing after the closing parenthesis.
        /// </summary>
        private static string Describe(OperationDescription operation)
        {
            var actions = new List<string> { operation.Name };
            actions.AddRange(operation.Messages.Select(m => m.Direction + " " + m.Action + " " + m.Body.WrapperName
                + "(" + string.Join(", ", m.Body.Parts.Select(p => p.Name)) + ") " + m.Body.ReturnValue?.Name));
            // Faults are sorted, so the order of fault contracts on the operation doesn't affect
            // the comparison.
            actions.AddRange(operation.Faults.Select(f => "fault " + f.Action).OrderBy(a => a));
            return string.Join("\n", actions);
        }
    }
}
