/*
 * Wraps a PricingScale and forwards opening, closing, weight reads, zeroing and tare to it, so a
 * derived scale reuses that scale's protocol and port handling.
 */
using MiveDor.Cashier.Device.Peripheral;
using MiveDor.Cashier.Device.Transport.Model;
using System;

namespace MiveDor.Cashier.Device.Weight.AioScales
{
    /// <summary>
    /// 一体化电子秤外札
    /// </summary>
    public abstract class AioScale : IPricingScale, IOpenable, IPricingScaleFunction
    {
        /// <summary>
        /// Every forwarding member reads or calls through this field, so IsOpen and GetWeight
        /// report exactly what the wrapped scale reports.
        /// </summary>
        private readonly IPricingScale _pricingScale;

        /// <summary>
        /// A null scale fails here with ArgumentNullException, which keeps the field non-null for
        /// all later calls.
        /// </summary>
        public AioScale(PricingScale pricingScale)
        {
            _pricingScale = pricingScale ?? throw new ArgumentNullException(nameof(PricingScale));
        }

        public bool IsOpen => _pricingScale.IsOpen;

        public void Close()
        {
            _pricingScale.Close();
        }

        public WeightData GetWeight()
        {
            return _pricingScale.GetWeight();
        }

        public bool Open(PortParam portParam)
        {
            return _pricingScale.Open(portParam);
        }

        public void OpenCashBox()
        {

        }

        public void SetZero()
        {
            _pricingScale.SetZero();
        }

        public void Tare()
        {
            _pricingScale.Tare();
        }
    }
}
