/*
 * Declares five enums: value data kinds, date parts, merge-pay button states, numeric kinds and
 * element kinds.
 */
namespace MiveDor.Cashier.UI.Controls
{
	public enum DataType
	{
		LONG,
		DEC,
		STRING,
		TIME
	}

	public enum DateType
	{
		Year,
		Month,
		Day
	}

	public enum MergePayButtonStatus
	{
		Empty,
		Inputing,
		Complete
	}

	public enum NumDataType
	{
		Decimal,
		UDecimal,
		Int,
		UInt
	}

	public enum enumElementType
	{
		text,
		image
	}
}
