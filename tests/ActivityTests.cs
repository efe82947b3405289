/*
 * Runs each activity through Program.Run as the example host does and checks its named outputs.
 */
using System;
using FenneRel.Xrm.Workflow.Utilities.Example;
using Xunit;

namespace FenneRel.Xrm.Workflow.Utilities.Tests {
    public class ActivityTests {
        /// <summary>
        /// Static, so one id is made per test run and shared by every test.
        /// </summary>
        private static readonly Guid RecordId = Guid.NewGuid();

        [Fact]
        public void FormatLineBreaksReplacesEachLineBreak() {
            Assert.Equal("a<br>b<br>c", Program.Run(new FormatLineBreaks(), "InputValue", "a\nb\nc", RecordId)["FormattedValue"]);
        }

        [Fact]
        public void FormatLineBreaksGivesEmptyTextForNoValue() {
            // A null input must still give an empty string, not null.
            Assert.Equal("", Program.Run(new FormatLineBreaks(), "InputValue", null, RecordId)["FormattedValue"]);
        }

        [Fact]
        public void UrlBuilderPutsRecordIdIntoUrl() {
            var outputs = Program.Run(new UrlBuilder(), "InputUrl", "http://server/?id={0}", RecordId);
            // Concatenation calls Guid.ToString(), which gives the hyphenated form expected in
            // place of {0}.
            var url = "http://server/?id=" + RecordId;
            Assert.Equal(RecordId.ToString(), outputs["EntityId"]);
            Assert.Equal(url, outputs["OutputUrl"]);
            Assert.Equal("<a href=\"" + url + "\">" + url + "</a>", outputs["FormattedUrl"]);
        }
    }
}
