using UnityEngine;

namespace TalroDor.CCBAN
{
	/// <summary>
	/// This enum is separate from TalroDor.BallX.CellType. The two do not convert implicitly even
	/// though their members match.
	/// </summary>
	public enum CellType
	{
		Square,
		Triangle0,
		Triangle90,
		Triangle180,
		Triangle270
	}
}
