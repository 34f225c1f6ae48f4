using System;

namespace $rootnamespace$
{
	/// <summary>
	/// A data report.
	/// </summary>
	public class $safeitemname$
	{
		public $safeitemname$()
		{
		}
	}
}
