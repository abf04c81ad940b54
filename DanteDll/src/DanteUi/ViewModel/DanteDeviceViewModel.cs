using System;

namespace DanteUi.ViewModel
{
    /// <summary>
    /// The data context of a DanteDeviceView in the device list.
    /// </summary>
    public class DanteDeviceViewModel
    {
        public DanteDeviceViewModel(DanteDeviceModel danteDevModel)
        {
            DanteDevModel = danteDevModel;
        }

        public DanteDeviceModel DanteDevModel { get; private set; }
    }
}
