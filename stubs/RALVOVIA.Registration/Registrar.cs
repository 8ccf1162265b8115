// Stand-in for RALVOVIA.Registration, the maker's licence library (not in the repo). It answers as
// for a device that holds no registration: a trial of evalDays days counted from the first start
// (kept under HKCU\Software\<regKey>), then an expired trial. It accepts no activation code.
using System;
using System.Globalization;
using Microsoft.Win32;

namespace RALVOVIA.Registration
{
	public enum RegistrationState
	{
		Ok,
		NotFound,
		InvalidOwner,
		InvalidRegistry,
		ExpiredTrial,
	}

	public class RegistrationInfo
	{
		RegistrationState mState;
		int mDaysLeft;

		public RegistrationInfo(RegistrationState state, int daysLeft)
		{
			mState = state;
			mDaysLeft = daysLeft;
		}

		public RegistrationState State
		{
			get { return mState; }
		}

		public int DaysLeft
		{
			get { return mDaysLeft; }
		}
	}

	public static class Registrar
	{
		const string FIRST_START = "FirstStart";

		/// <summary>
		/// NotFound with the days left of the trial, ExpiredTrial once evalDays days have passed
		/// since the first call, InvalidRegistry when the stored first start cannot be read.
		/// </summary>
		public static RegistrationInfo GetRegistrationInfo(string guid, string regKey, int evalDays, int i1, int i2)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\" + regKey))
			{
				object stored = key.GetValue(FIRST_START);
				if (stored == null)
				{
					stored = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
					key.SetValue(FIRST_START, stored);
				}
				DateTime firstStart;
				if (!DateTime.TryParseExact(stored.ToString(), "o", CultureInfo.InvariantCulture,
					DateTimeStyles.RoundtripKind, out firstStart))
					return new RegistrationInfo(RegistrationState.InvalidRegistry, 0);
				int daysLeft = evalDays - (int)(DateTime.UtcNow - firstStart).TotalDays;
				if (daysLeft <= 0)
					return new RegistrationInfo(RegistrationState.ExpiredTrial, 0);
				return new RegistrationInfo(RegistrationState.NotFound, daysLeft);
			}
		}

		/// <summary>
		/// Refuses every code: no activation is possible here.
		/// </summary>
		public static bool Register(string regKey, string code, int i1, int i2)
		{
			return false;
		}
	}
}
