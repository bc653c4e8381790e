/*
 * Defines three static ushort code tables of 19, 37 and 36 entries, and an index count query for
 * an INDEX_TYPE.
 */
namespace WSBKernel
{
	public class WCIndex
	{
		private static ushort[] JAMO_TABLE = new ushort[19]
		{
			12593, 12594, 12596, 12599, 12600, 12601, 12609, 12610, 12611, 12613,
			12614, 12615, 12616, 12617, 12618, 12619, 12620, 12621, 12622
		};

		private static ushort[] ZHUYIN_TABLE = new ushort[37]
		{
			12549, 12550, 12551, 12552, 12553, 12554, 12555, 12556, 12557, 12558,
			12559, 12560, 12561, 12562, 12563, 12564, 12565, 12566, 12567, 12568,
			12569, 12570, 12571, 12572, 12573, 12574, 12575, 12576, 12577, 12578,
			12579, 12580, 12581, 12582, 12583, 12584, 12585
		};

		private static ushort[] HANYIN_TABLE = new ushort[36]
		{
			97, 98, 99, 100, 101, 102, 103, 104, 105, 106,
			107, 108, 109, 110, 111, 112, 113, 114, 115, 116,
			117, 118, 119, 120, 121, 122, 48, 49, 50, 51,
			52, 53, 54, 55, 56, 57
		};

		/// <summary>
		/// Returns 1 for every INDEX_TYPE. The argument is not read, and none of the three tables
		/// is consulted.
		/// </summary>
		public uint GetIndexCount(INDEX_TYPE IT)
		{
			return 1u;
		}
	}
}
