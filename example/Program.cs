using System;
using System.Activities;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xrm.Sdk.Workflow;

namespace FenneRel.Xrm.Workflow.Utilities.Example {
    /// <summary>Does the CRM workflow host's part: runs each activity on a record and prints its outputs.</summary>
    public class Program {
        /// <summary>Runs UrlBuilder with the url, then FormatLineBreaks with the text: record id, url, [text].</summary>
        public static void Main(string[] args) {
            // The record id must parse as a Guid and the url must be given; without either, Main
            // throws before anything runs.
            var recordId = Guid.Parse(args[0]);
            // The text is optional; leaving it out passes null, which FormatLineBreaks turns into
            // empty text.
            var text = args.Length > 2 ? args[2] : null;
            foreach (var outputs in new[] { Run(new UrlBuilder(), "InputUrl", args[1], recordId), Run(new FormatLineBreaks(), "InputValue", text, recordId) }) {
                foreach (var output in outputs) {
                    Console.WriteLine("{0}: {1}", output.Key, output.Value);
                }
            }
        }

        /// <summary>Runs the activity on the record with the input value and returns its outputs by name.</summary>
        public static IDictionary<string, object> Run(CodeActivity activity, string inputName, string value, Guid recordId) {
            // DispatchProxy.Create returns an instance of a type derived from RecordContext that
            // implements IWorkflowContext, so the cast to set Id holds.
            var context = DispatchProxy.Create<IWorkflowContext, RecordContext>();
            ((RecordContext)context).Id = recordId;
            var invoker = new WorkflowInvoker(activity);
            invoker.Extensions.Add(context);
            // The key must equal the name of the activity's InArgument property.
            return invoker.Invoke(new Dictionary<string, object> { [inputName] = value });
        }
    }

    // The workflow context of a record: answers its PrimaryEntityId only.
    internal class RecordContext : DispatchProxy {
        internal Guid Id;

        protected override object Invoke(MethodInfo targetMethod, object[] args) {
            if (targetMethod.Name == "get_PrimaryEntityId") {
                return Id;
            }
            // Any other member an activity reads fails here, naming that member.
            throw new NotSupportedException(targetMethod.Name);
        }
    }
}
