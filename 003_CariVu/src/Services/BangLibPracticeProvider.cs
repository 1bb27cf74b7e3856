/*
 * Reads the practice name through the BangLib database handle supplied by IBangLibProvider,
 * returning UnknownPractice when the library yields a null or empty name.
 */
using System;
using CariVu.BangLib;

namespace CariVu.Services
{
	public class BangLibPracticeProvider : IPracticeProvider
	{
		public BangLibPracticeProvider(IBangLibProvider bangLibProvider)
		{
			_bangLibProvider = bangLibProvider;
		}

		/// <summary>
		/// Read again from the provider's current BangLib on every access, so no handle is cached
		/// in this class.
		/// </summary>
		IntPtr Xdb
		{
			get { return BangLib.Xdb; }
		}

		IBangLib BangLib
		{
			get { return _bangLibProvider.BangLib; }
		}

		private readonly IBangLibProvider _bangLibProvider;

		public virtual string GetPracticeName()
		{
			var practiceNameStringBuilder = XdbBangLib.Param(string.Empty);
			_bangLibProvider.BangLib.XdbGetPracticeName(Xdb, practiceNameStringBuilder);
			var practiceName = practiceNameStringBuilder.ToString();

			if (string.IsNullOrEmpty(practiceName))
			{
				practiceName = "UnknownPractice";
			}

			return practiceName;
		}
	}
}
