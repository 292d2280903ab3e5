/*
 * Flat record of a province, city and county, each with a numeric id, a code and a name; it has no
 * behaviour and raises no change notices.
 */
using Newtonsoft.Json;
using Prism.Mvvm;
using Product.Infrastructure;
using Product.Infrastructure.Extensions;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Dtos;
using System.Windows;

namespace Product.Model
{
    public class CityAreaModel
    {
        public long provinceId { get; set; }
        public string provinceCode { get; set; }
        public string provinceName { get; set; }
        public long cityId { get; set; }
        public string cityCode { get; set; }
        public string cityName { get; set; }
        public long countyId { get; set; }
        public string countyCode { get; set; }
        public string countyName { get; set; }

    }
}
