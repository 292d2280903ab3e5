/*
 * Chooses the printer implementation for a configured brand. Many brands share one command set:
 * five map to TsplGeneralPrinter, four to CpclGeneralPrinter and three to ZPL2Printer. The Argox
 * PPLA, PPLB, PPLZ and PPLC modes and COMMON each get their own class. Every call returns a new
 * instance.
 */
namespace MiveDor.Cashier.Print.LabelPrinter
{
    using MiveDor.Cashier.Common.Enums;
    using MiveDor.Cashier.Infrastructure.ExceptionHandling;
    using MiveDor.Cashier.Print.LabelPrinter.Serials;

    public class LabelPrinterFactory
    {
        public static LabelPrinter GetLabelPrinter(LabelPrinterBrand brand)
        {
            switch (brand)
            {
                case LabelPrinterBrand.TSC:
                case LabelPrinterBrand.DYMO:
                case LabelPrinterBrand.ARGOX_CPCL:
                case LabelPrinterBrand.ARGOX_CPCLFORM:
                case LabelPrinterBrand.TEXTPRINTER:
                    return new TsplGeneralPrinter();

                case LabelPrinterBrand.HONEYWELL:
                case LabelPrinterBrand.ARGOX_CPCLZ:
                case LabelPrinterBrand.HONEYWELL_4206:
                case LabelPrinterBrand.BEIDA_KT_NI:
                    return new CpclGeneralPrinter();

                case LabelPrinterBrand.ARGOX_PPLB:
                    return new ArgoxPPLBPrinter();

                case LabelPrinterBrand.ARGOX_PPLZ:
                    return new ArgoxPPLZPrinter();

                case LabelPrinterBrand.ARGOX_PPLA:
                    return new ArgoxPPLAPrinter();

                case LabelPrinterBrand.Argox_PPLC:
                    return new PpleGeneralPrinter();

                case LabelPrinterBrand.ZPL2:
                case LabelPrinterBrand.ZPL2_600DPI:
                case LabelPrinterBrand.Honeywell_PD45:
                    return new ZPL2Printer();

                case LabelPrinterBrand.COMMON:
                    return new CommonLabelPrinter();
            }
            // Brands with no case, including undefined enum values, raise a ServiceException
            // naming the brand instead of returning null.
            throw new ServiceException($"暂不支持该序列的打印机：{brand}");
        }
    }
}
