using System;

namespace [!output SAFE_NAMESPACE_NAME]
{
	/// <summary>
	/// A data report.
	/// </summary>
	public class [!output SAFE_CLASS_NAME]
	{
		public [!output SAFE_CLASS_NAME]()
		{
		}
	}
}
