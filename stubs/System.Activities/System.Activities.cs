// Stand-in for Windows Workflow Foundation (System.Activities, .NET Framework only): the members that the activities and the example call.
using System.Collections.Generic;
using System.Linq;

namespace System.Activities {
    public abstract class Argument {
        internal object Value;
    }

    public class InArgument<T> : Argument {
        public TValue Get<TValue>(CodeActivityContext context) {
            return (TValue)Value;
        }
    }

    public class OutArgument<T> : Argument {
        public void Set(CodeActivityContext context, T value) {
            Value = value;
        }
    }

    public class CodeActivityContext {
        internal List<object> Extensions;

        public T GetExtension<T>() {
            return Extensions.OfType<T>().FirstOrDefault();
        }
    }

    public abstract class CodeActivity {
        protected internal abstract void Execute(CodeActivityContext context);
    }

    public class WorkflowInvoker(CodeActivity activity) {
        public List<object> Extensions { get; } = new List<object>();

        public IDictionary<string, object> Invoke(IDictionary<string, object> inputs) {
            var arguments = activity.GetType().GetProperties().Where(p => p.PropertyType.IsSubclassOf(typeof(Argument))).ToList();
            foreach (var property in arguments) {
                var argument = (Argument)Activator.CreateInstance(property.PropertyType);
                if (property.PropertyType.GetGenericTypeDefinition() == typeof(InArgument<>)) {
                    // Input names with no matching InArgument property are ignored here, whereas
                    // the real WorkflowInvoker rejects such unknown keys with an
                    // ArgumentException.
                    inputs.TryGetValue(property.Name, out argument.Value);
                }
                property.SetValue(activity, argument);
            }
            activity.Execute(new CodeActivityContext { Extensions = Extensions });
            return arguments.Where(p => p.PropertyType.GetGenericTypeDefinition() == typeof(OutArgument<>))
                .ToDictionary(p => p.Name, p => ((Argument)p.GetValue(activity)).Value);
        }
    }
}
