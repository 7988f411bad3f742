using UnityEngine;

namespace AdvancedInspector
{
	// A bunch of custom enums we need when demoing collections of enums

	public enum ByteEnum : byte
	{
		One = 1,
		Two,
		Three
	}

	public enum MyEnum
	{
		FirstValue = 1,
		SecondValue = 1 << 1,
		ThirdValue = 1 << 2,
		ForthValue = 1 << 3
	}

    public enum MyCollectionEnum
    {
        ZeroValue,
        FirstValue,
        SecondValue,
        ThirdValue,
        ForthValue
    }
}
