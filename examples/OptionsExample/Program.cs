/*
 * Opens the Options dialog twice. The first time is in creation mode; the second dialog is seeded
 * from the first one's properties and opened for editing, with its connected state taken from the
 * create dialog's connect checkbox.
 */
using System;
using System.Windows.Forms;
using RALNOZA.QTMApplication;

namespace OptionsExample
{
    /// <summary>
    /// Creates a remote target with the dialog, then edits it, printing the values after each Ok.
    /// Cancel ends the program.
    /// </summary>
    class Program
    {
        /// <summary>
        /// Windows Forms dialogs need a single-threaded apartment on the thread that shows them.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Options create = new Options();
            create.TargetCreation = true;
            if (create.ShowDialog() != DialogResult.OK)
                return;
            Print("Created", create);

            Options edit = new Options();
            edit.TargetName = create.TargetName;
            edit.IPAddress = create.IPAddress;
            edit.PortNumber = create.PortNumber;
            edit.Timeout = create.Timeout;
            edit.DefaultPath = create.DefaultPath;
            edit.TargetCreation = false;
            // A connected target disables name, address and port in the dialog, so ticking connect
            // on creation leaves those fields locked during the edit.
            edit.TargetConnected = create.ConnectOnCreation;
            if (edit.ShowDialog() != DialogResult.OK)
                return;
            Print("Edited", edit);
        }

        /// <summary>
        /// Writes every property on one console line, so the created and edited values can be
        /// compared.
        /// </summary>
        static void Print(string what, Options target)
        {
            Console.WriteLine("{0}: TargetName={1} IPAddress={2} PortNumber={3} Timeout={4} DefaultPath={5} ConnectOnCreation={6}",
                what, target.TargetName, target.IPAddress, target.PortNumber, target.Timeout, target.DefaultPath, target.ConnectOnCreation);
        }
    }
}
