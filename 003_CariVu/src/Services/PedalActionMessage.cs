/*
 * Carries a pedal action to messenger subscribers, with a flag that by default presents media
 * after acquisition.
 */
using CariVu.Model;

namespace CariVu.Services
{
	internal class PedalActionMessage
	{
		public PedalActionMessage(PedalActionEvent action, bool presentMediaAfterAcquisition = true)
		{
			Action = action;
			PresentMediaAfterAcquisition = presentMediaAfterAcquisition;
		}

		public PedalActionEvent Action { get; }

		public bool PresentMediaAfterAcquisition { get; }
	}
}
