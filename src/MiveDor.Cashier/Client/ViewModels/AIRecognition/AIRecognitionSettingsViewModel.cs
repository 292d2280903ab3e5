/*
 * Edits the AI recognition settings. They are loaded from PosSettingService on each navigation in,
 * exposed for binding, and written back by the save or reset commands. Reset forces efficient mode
 * and a minimum weighing weight of 20.00 before saving. CheckAiText picks the explanatory text
 * that matches the current IsEfficient flag, both on arrival and through CheckAiTextCmd. The
 * commands are created in the constructor, but they read AiRecognitionSetting, which stays null
 * until OnNavigatedTo has loaded it.
 */
using Prism.Commands;
using Prism.Ioc;
using Prism.Regions;
using Product.Core.Interfaces;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.Model.Sys.Ai;
using MiveDor.Cashier.Service.AI;

using MiveDor.Cashier.Service.Sys.Setting;
using System;
using System.Windows;

namespace MiveDor.Cashier.Client.ViewModels.AIRecognition
{
    public class AIRecognitionSettingsViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly IContainerProvider _containerProvider;
        public AIRecognitionSettingsViewModel(IContainerProvider containerProvider, IRegionManager regionManager) : base(regionManager)
        {
            _containerProvider = containerProvider;
            // The same region manager given to the base constructor is also kept in
            // TRegionManager.
            TRegionManager = regionManager;
            DisplayModeShowCommand = new DelegateCommand<string>(ShowAIDisplayMode);
            SavaSelectCmd=new DelegateCommand(SavaSelect);
            ReSelectCmd=new DelegateCommand(ReSelect);
            CheckAiTextCmd=new DelegateCommand(CheckAiText);
            
        }
        /// <summary>
        /// The service is created directly by a field initializer, which runs before the
        /// constructor body, rather than being resolved from the container.
        /// </summary>
        readonly PosSettingService _posSettingService = new PosSettingService();
       
        private void ShowAIDisplayMode(string displayMod)
        {
            // The command parameter string is passed on under the "AIDisplayMode" key to the
            // display-mode view opened in the "MaskHost" region.
            var parameters=new NavigationParameters();
            parameters.Add("AIDisplayMode",displayMod);
            // INavRegionManager is resolved from the container on every call instead of being held
            // in a field.
            _containerProvider.Resolve<INavRegionManager>().
                NavProductRegion("MaskHost", "", "ShowAIDisplayModeView", "", "", parameters);

        }
        private Prism.Commands.DelegateCommand<string> _displayModeShowCommand;
        public Prism.Commands.DelegateCommand<string> DisplayModeShowCommand
        {
          get { return _displayModeShowCommand; }
          set
          {
            if (object.Equals(this._displayModeShowCommand, value))
              return;
            this._displayModeShowCommand = value;
            this.OnPropertyChanged(nameof (DisplayModeShowCommand));
          }
        }

        private AIRecognitionSetting _aiRecognitionSetting;

        public AIRecognitionSetting AiRecognitionSetting
        {
          get { return _aiRecognitionSetting; }
          set
          {
            if (object.Equals(this._aiRecognitionSetting, value))
              return;
            this._aiRecognitionSetting = value;
            this.OnPropertyChanged(nameof (AiRecognitionSetting));
          }
        }

        


        public DelegateCommand SavaSelectCmd { get; }
        public DelegateCommand ReSelectCmd { get; }
        public DelegateCommand CheckAiTextCmd { get; }
        private void ReSelect()
        {
            // The loaded object is changed in place, so this view model raises no PropertyChanged
            // for AiRecognitionSetting. Both defaults are saved immediately, not left for
            // SavaSelect.
            AiRecognitionSetting.IsEfficient = true;
            AiRecognitionSetting.MinimumWeighingWeight = 20.00M;
            this._posSettingService.SaveAIRecognitionSetting(this.AiRecognitionSetting);
            Toast.Show("重置成功", MessageBoxImage.None);
              
        }

        private void SavaSelect()
        {
            // Whatever the bound object holds at this moment is saved; no check is made here.
            this._posSettingService.SaveAIRecognitionSetting(this.AiRecognitionSetting);
            Toast.Show("保存成功", MessageBoxImage.None);
        }

        private string _aiText;

        public string AiText
        {
          get { return _aiText; }
          set
          {
            if (string.Equals(this._aiText, value))
              return;
            this.SetProperty<string>(ref this._aiText, value, nameof (AiText));
          }
        }
        private Prism.Regions.IRegionManager _regionManager;

        public Prism.Regions.IRegionManager TRegionManager
        {
          get { return _regionManager; }
          set
          {
            if (object.Equals(this._regionManager, value))
              return;
            this.SetProperty<Prism.Regions.IRegionManager>(ref this._regionManager, value, nameof (TRegionManager));
          }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
          return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Settings are reloaded on every arrival, which replaces any edits that were not
            // saved.
            AiRecognitionSetting = _posSettingService.GetAIRecognitionSetting(true);
            // This must run after the load, because CheckAiText reads IsEfficient from the loaded
            // object.
            CheckAiText();
        }
        private void CheckAiText()
        {
            // When true, the text describes recognition without a preview, which uses less
            // performance. When false, it describes the live camera view and its higher demands on
            // the device.
            if (AiRecognitionSetting.IsEfficient)
            {
                this.AiText="AI 识别时不展示识别预览效果，不占用过多性能，日常收银场景更高效更实用";
            }
            else
            {
                this.AiText="视频展示模式显示摄像头实时画面，对设备性能要求较高，低性能设备可能影响收银流畅度";
            }
        }
    }
}
