using System;
using System.Activities;
using System.Xml.Serialization;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Metadata;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.Xrm.Sdk.Workflow;

namespace FenneRel.Xrm.Workflow.Utilities {
    /// <summary>
    /// Creates an output using the input value with line breaks replaced with html linebreaks.
    /// This is necessary when using the new line character in string output fields.
    /// </summary>
    public class FormatLineBreaks : CodeActivity {

        /// <summary>
        /// The input value.
        /// </summary>
        [Default("")]
        [Input("Input Value")]
        public InArgument<string> InputValue { get; set; }

        /// <summary>
        /// The output value.
        /// </summary>
        [Default("")]
        [Output("Formatted Value")]
        public OutArgument<string> FormattedValue { get; set; }

        /// <summary>
        /// Executes the activity.
        /// </summary>
        /// <param name="executionContext">The calling activity context.</param>
        protected override void Execute(CodeActivityContext executionContext) {
            // Get the IWorkflowContext
            var context = executionContext.GetExtension<IWorkflowContext>();
            var entityId = context.PrimaryEntityId;

            // Get the input values
            string inputValue = InputValue.Get<string>(executionContext);
            // Only "\n" is replaced, so "a\r\nb" becomes "a\r<br>b". A null input yields an empty
            // string rather than a null output.
            var outputValue = inputValue != null ? inputValue.Replace("\n", "<br>") : string.Empty;

            // Return the result value
            FormattedValue.Set(executionContext, outputValue);
        }
    }

    /// <summary>
    /// Builds an Xrm Url using the input Url string and optionally the record Id.
    /// </summary>
    public class UrlBuilder : CodeActivity {

        /// <summary>
        /// The input url value.
        /// </summary>
        [Default("http://server/org/main.aspx?etn=entity&pagetype=entityrecord&id={0}")]
        [Input("Input Url")]
        public InArgument<string> InputUrl { get; set; }

        /// <summary>
        /// The entity id value.
        /// </summary>
        [Output("Entity Id")]
        [Default("")]
        public OutArgument<string> EntityId { get; set; }

        /// <summary>
        /// The output url value.
        /// </summary>
        [Output("Output Url")]
        [Default("")]
        public OutArgument<string> OutputUrl { get; set; }

        /// <summary>
        /// The formatted value returns an html formatted link.
        /// </summary>
        [Output("Formatted Url")]
        [Default("")]
        public OutArgument<string> FormattedUrl { get; set; }

        /// <summary>
        /// Executes the activity.
        /// </summary>
        /// <param name="executionContext">The calling activity context.</param>
        protected override void Execute(CodeActivityContext executionContext) {
            // Get the IWorkflowContext
            var context = executionContext.GetExtension<IWorkflowContext>();
            var entityId = context.PrimaryEntityId;
            // The id is written out before the url is formatted, so a failing format leaves the id
            // output already set.
            this.EntityId.Set(executionContext, entityId.ToString());

            // If the url has a {0} placeholder then replace it with entityId
            var inputValue = InputUrl.Get<string>(executionContext);
            // The input is used as the format string, so {0} becomes the record id in 36-character
            // hyphenated form, and text without placeholders passes through unchanged. A null
            // input throws, as does a literal brace or an index above {0}, so such braces must be
            // doubled.
            var outputValue = String.Format(inputValue, entityId.ToString());
            OutputUrl.Set(executionContext, outputValue);

            // Create the formatted link value
            var formattedValue = String.Format("<a href=\"{0}\">{0}</a>", outputValue);
            // The url appears twice, as both the link target and the visible link text.
            FormattedUrl.Set(executionContext, formattedValue);
        }
    }

}
