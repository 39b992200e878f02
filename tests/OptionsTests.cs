/*
 * Tests the Options dialog through the controls a user touches. Helpers find a control by name
 * among the form's direct children, set its text, click buttons, raise Leave through reflection
 * and read the private error provider. Run attaches the user steps to Shown so they execute inside
 * the modal loop. Each test then checks the ShowDialog result and the dialog's properties.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using RALNOZA.QTMApplication;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the dialog through its own controls while it is shown modally; what the user does
    /// runs once it is shown, and Cancel ends it if it is still open.
    /// </summary>
    public class OptionsTests
    {
        static Control Field(Options dialog, string name)
        {
            // The Controls indexer searches only direct children, so these controls must sit on
            // the form itself.
            return dialog.Controls[name];
        }

        static void Type(Options dialog, string name, string text)
        {
            Field(dialog, name).Text = text;
        }

        static void Click(Options dialog, string name)
        {
            ((Button)Field(dialog, name)).PerformClick();
        }

        static void Leave(Options dialog, string name)
        {
            // OnLeave is protected, so it is invoked by reflection; this raises Leave without
            // moving focus, and the dialog normalises the default location on Leave.
            typeof(Control).GetMethod("OnLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Field(dialog, name), new object[] { EventArgs.Empty });
        }

        static string Error(Options dialog, string name)
        {
            // The dialog's errorProvider field is private; the text it holds for a control is the
            // validation message shown beside that control.
            ErrorProvider errors = (ErrorProvider)typeof(Options).GetField("errorProvider", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
            return errors.GetError(Field(dialog, name));
        }

        static DialogResult Run(Options dialog, Action user)
        {
            Exception failure = null;
            // Must be attached before ShowDialog; Shown fires once the modal loop runs, so the
            // steps see a visible form.
            dialog.Shown += (sender, e) =>
            {
                try { user(); }
                catch (Exception ex) { failure = ex; }
                // Steps that leave the dialog open without a result would block ShowDialog
                // forever, so Cancel ends it.
                if (dialog.Visible && dialog.DialogResult == DialogResult.None)
                    Click(dialog, "btnCancel");
            };
            DialogResult result = dialog.ShowDialog();
            if (failure != null)
                throw failure;
            return result;
        }

        static Options Creating()
        {
            Options dialog = new Options();
            dialog.TargetCreation = true;
            return dialog;
        }

        [Fact]
        public void CreateReturnsTrimmedValues()
        {
            Options dialog = Creating();
            DialogResult result = Run(dialog, () =>
            {
                // Every value carries stray spaces; the properties must return them trimmed, with
                // port and timeout as integers.
                Type(dialog, "txtTargetName", "  lab1 ");
                Type(dialog, "txtIPAddress", " target-host ");
                Type(dialog, "txtPortNumber", " 2000 ");
                Type(dialog, "txtTimeout", "30 ");
                Type(dialog, "txtDefaultLocation", @" C:\Scripts ");
                // Leave adds the trailing backslash expected in DefaultPath.
                Leave(dialog, "txtDefaultLocation");
                ((CheckBox)Field(dialog, "chkConnectTarget")).Checked = false;
                Click(dialog, "btnOk");
            });
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("lab1", dialog.TargetName);
            Assert.Equal("target-host", dialog.IPAddress);
            Assert.Equal(2000, dialog.PortNumber);
            Assert.Equal(30, dialog.Timeout);
            Assert.Equal(@"C:\Scripts\", dialog.DefaultPath);
            Assert.False(dialog.ConnectOnCreation);
        }

        [Theory]
        [InlineData("txtTargetName", " ", "Target name cannot be empty.")]
        [InlineData("txtIPAddress", "", "IP Address cannot be empty.")]
        [InlineData("txtPortNumber", "", "Port number cannot be empty.")]
        [InlineData("txtPortNumber", "99999999999", "Port number has to be integer.")]
        [InlineData("txtTimeout", " ", "Time out cannot be empty.")]
        [InlineData("txtTimeout", "1.5", "Time out has to be integer.")]
        public void InvalidFieldKeepsDialogOpenUntilCancel(string field, string text, string error)
        {
            // Name and address are made valid first so that only the field under test can fail; in
            // the name row, the next Type overwrites the name with a blank.
            Options dialog = Creating();
            bool openAfterOk = false;
            string shown = null;
            DialogResult result = Run(dialog, () =>
            {
                Type(dialog, "txtTargetName", "lab1");
                Type(dialog, "txtIPAddress", "target-host");
                Type(dialog, field, text);
                Click(dialog, "btnOk");
                // Ok with an invalid field must leave the dialog shown and without a result.
                openAfterOk = dialog.Visible && dialog.DialogResult == DialogResult.None;
                shown = Error(dialog, field);
                // Cancel is still accepted with invalid input.
                Click(dialog, "btnCancel");
            });
            Assert.True(openAfterOk);
            Assert.Equal(error, shown);
            Assert.Equal(DialogResult.Cancel, result);
        }

        [Fact]
        public void TitleBarCloseWhileCreatingIsRefusedUntilValid()
        {
            Options dialog = Creating();
            bool openAfterClose = false;
            DialogResult result = Run(dialog, () =>
            {
                Type(dialog, "txtIPAddress", "target-host");
                // With the target name still empty, the close is refused and the form stays
                // visible.
                dialog.Close();
                openAfterClose = dialog.Visible;
                Type(dialog, "txtTargetName", "lab1");
                // Once the name is valid, closing from the title bar gives OK rather than Cancel.
                dialog.Close();
            });
            Assert.True(openAfterClose);
            Assert.Equal(DialogResult.OK, result);
        }

        [Fact]
        public void EditAndConnectedModesLockTheirFields()
        {
            Options dialog = new Options();
            dialog.TargetName = "lab1";
            dialog.IPAddress = "target-host";
            dialog.PortNumber = 2000;
            dialog.Timeout = 30;
            // TargetCreation is never set, so this is edit mode; TargetConnected then disables
            // name, address and port and hides the connect checkbox.
            dialog.TargetConnected = true;
            bool nameEnabled = true, ipEnabled = true, portEnabled = true, checkVisible = true;
            DialogResult result = Run(dialog, () =>
            {
                nameEnabled = Field(dialog, "txtTargetName").Enabled;
                ipEnabled = Field(dialog, "txtIPAddress").Enabled;
                portEnabled = Field(dialog, "txtPortNumber").Enabled;
                checkVisible = Field(dialog, "chkConnectTarget").Visible;
                // Timeout stays editable: the new value is returned, while the locked port keeps
                // 2000.
                Type(dialog, "txtTimeout", "45");
                Click(dialog, "btnOk");
            });
            Assert.False(nameEnabled || ipEnabled || portEnabled || checkVisible);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal(2000, dialog.PortNumber);
            Assert.Equal(45, dialog.Timeout);

            Options notConnected = new Options();
            // No step closes this dialog, so Run's Cancel ends it; the check is made while the
            // dialog is shown.
            Run(notConnected, () => ipEnabled = Field(notConnected, "txtIPAddress").Enabled && Field(notConnected, "txtPortNumber").Enabled);
            Assert.True(ipEnabled);
        }

        [Fact]
        public void LeavingDefaultLocationAddsTrailingSeparator()
        {
            // The dialog is never shown here; the Leave handler runs on the unshown form.
            Options dialog = new Options();
            // A path that already ends in a separator is kept. Otherwise '/' is added, except that
            // a backslash is added when the text uses only backslashes or is a bare drive such as
            // C:. Blank text becomes empty.
            foreach (string[] pair in new[] {
                new[] { "/usr/scripts", "/usr/scripts/" }, new[] { "/usr/scripts/", "/usr/scripts/" },
                new[] { @"C:\Scripts", @"C:\Scripts\" }, new[] { @"C:\Scripts\", @"C:\Scripts\" },
                new[] { @"C:\a/b", @"C:\a/b/" }, new[] { "scripts", "scripts/" }, new[] { "C:", @"C:\" }, new[] { "  ", "" } })
            {
                Type(dialog, "txtDefaultLocation", pair[0]);
                Leave(dialog, "txtDefaultLocation");
                Assert.Equal(pair[1], dialog.DefaultPath);
            }
        }
    }
}
