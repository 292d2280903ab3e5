/*
 * Hosts the AI settings page and switches its "AiSetting" region between three sub-views according
 * to the selected AISettingTab. Setting SelectedSettingTab navigates only when the value actually
 * changes. The learning tab also opens a guide view in "MaskHost" when the AI service reports that
 * first-time guidance is due. On arrival the learning tab is selected and ShowLearnMethod is also
 * called directly, because the setter does nothing when that tab is already selected.
 */
using Prism.Regions;
using Product.Core.Interfaces;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views.AIRecognition;
using MiveDor.Cashier.Common.Enums;

using Product.Infrastructure;

namespace MiveDor.Cashier.Client.ViewModels.AIRecognition
{
    public class AISettingsViewModel : MiveDorViewModelBase, INavigationAware
    {

        private readonly IProductAIService _iProductAIService;
        private readonly NavManager _navManager;

        public AISettingsViewModel(IRegionManager regionManager, NavManager navManager, IProductAIService productAIService) : base(null)
        {
            _iProductAIService = productAIService;
            _navManager = navManager;

        }
        private AISettingTab _selectedSettingTab;

        public AISettingTab SelectedSettingTab
        {
            get => _selectedSettingTab;
            set
            {
                // The early return and SetProperty's own result both stop navigation when the same
                // tab is selected again.
                if (_selectedSettingTab == value)
                {
                    return;
                }

                if (SetProperty(ref _selectedSettingTab, value))
                {
                    // A tab value other than these three is stored but triggers no navigation.
                    switch (value)
                    {
                        case AISettingTab.开启学习方式:
                            ShowLearnMethod();
                            break;
                        case AISettingTab.基础能力配置:
                            BaseSettingMethod();
                            break;
                        case AISettingTab.识别效果配置:
                            RecognitionSettingMethod();
                            break;
                    }
                }
            }
        }

        private void ShowLearnMethod()
        {
            _navManager.RequestNavigate<AILearnView>("AiSetting");
            // The guide is requested after the learn view, in a separate region, so it appears on
            // top of the learning page.
            if (_iProductAIService.IsFirstGuideAI())
            {
                _navManager.RequestNavigate<AIGuideView>("MaskHost");
            }
        }

        private void BaseSettingMethod()
        {
            _navManager.RequestNavigate<AICameraSettingsView>("AiSetting");
        }

        private void RecognitionSettingMethod()
        {
            _navManager.RequestNavigate<AIRecognitionSettingsView>("AiSetting");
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
            // If another tab was selected before, the setter already navigates here and the next
            // line runs the learn navigation and guide check a second time. If the learning tab
            // was already selected, only the next line runs them.
            SelectedSettingTab = AISettingTab.开启学习方式;
            ShowLearnMethod();
        }
    }
}
