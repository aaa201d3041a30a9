/*
 * Byte-sized type tags: scalars run from 0 to 15, container markers from 128 to 130, Object is 254
 * and Terminator is 255.
 */
namespace ES3Internal
{
	internal enum ES3SpecialByte : byte
	{
		Null,
		Bool,
		Byte,
		Sbyte,
		Char,
		Decimal,
		Double,
		Float,
		Int,
		Uint,
		Long,
		Ulong,
		Short,
		Ushort,
		String,
		ByteArray,
		Collection = 128,
		Dictionary = 129,
		CollectionItem = 130,
		Object = 254,
		Terminator = 255
	}
}
