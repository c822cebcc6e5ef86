using System.Linq;
using System.Collections.Generic;
using ReactiveUI;
using i18nNet;

namespace Mirivan.Mobile.Toolkit
{
    public static class CVHumanException_UserError
    {
        /// <summary>
        /// ToUserError the specified fallbackCommands.
        /// </summary>
        /// <returns>The UserError.</returns>
        /// <param name="fallbackCommands">Fallback commands.</param>
        public static UserError ToUserError(this CVHumanException self, IEnumerable<IRecoveryCommand> fallbackCommands = null)
        {
            IEnumerable<IRecoveryCommand> commands;
            if (self.LocalizedRecoveryOptions != null && self.LocalizedRecoveryOptions.Length > 0) {
                commands = self.LocalizedRecoveryOptions.Select(option => new RecoveryCommand(option));
            }
            else {
                // With no recovery options, the fallback commands, or else a single "ok" command,
                // are offered so the dialog always has a way out.
                commands = fallbackCommands ?? new [] { new RecoveryCommand("ok".Translate()) };
            }

            return new UserError(self.LocalizedDescription, self.LocalizedRecoverySuggestion, commands, null, self);
        }
    }
}
