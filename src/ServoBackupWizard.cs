using System.Collections.Generic;
using Dorrevia.Toolbox.Dialogs;

namespace Dorrevia.ServoBackup
{
    /// <summary>
    /// The servo backup wizard, as the toolbox loads it: it creates the wizard's pages
    /// </summary>
    public class ServoBackupWizard
    {
        /// <summary>
        /// The wizard's pages, in the order they are shown
        /// </summary>
        public IList<IWizardPage> Pages { get; } = new List<IWizardPage> { new SelectionPage() };
    }
}
