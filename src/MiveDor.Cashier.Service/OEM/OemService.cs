/*
 * Activates the OEM agent through UserApi and caches the server response in the local dictionary
 * store under the key "OemInfo". GetOemInfo reads back that same key, so it only returns saved
 * data after Activate has stored it.
 */
using MiveDor.Cashier.Model.OEM;
using MiveDor.Cashier.Service.ServerApi;
using MiveDor.Cashier.Service.Sys;

namespace MiveDor.Cashier.Service.OEM
{
    public class OemService
    {
        private readonly UserApi _userApi = new UserApi();
        private readonly DictionaryService _dictionaryService = new DictionaryService();

        public void Activate(long agentId)
        {
            var response = _userApi.Activate(agentId);

            _dictionaryService.SaveConfigJson("OemInfo", response);
        }

        public OemInfo GetOemInfo()
        {
            return _dictionaryService.GetConfigModel<OemInfo>("OemInfo");
        }
    }
}
