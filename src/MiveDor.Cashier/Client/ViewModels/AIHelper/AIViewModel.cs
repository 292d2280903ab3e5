/*
 * Fetches a code string from the AI service, renders it as a QR image for the view, and marks that
 * image expired two minutes after each successful fetch. On navigation in, it takes an optional
 * close callback and a margin from the parameters, starts a fetch at once, and then builds the
 * refresh command. Navigating away invokes the close callback. The DispatcherTimer is the state
 * shared by Refash and Timer_Tick: Refash starts it on success, and the tick sets IsExpire and
 * stops it.
 */
using Prism.Commands;
using Product.Infrastructure;
using MiveDor.Cashier.Common.Toast;

using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Service.Interface;

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace MiveDor.Cashier.Client.ViewModels.AIHelper
{
    public class AIViewModel: MiveDorViewModelBase, Prism.Regions.INavigationAware
    {
        readonly IAIService _aIService; 
        public AIViewModel(IAIService aIService) : base(null)
        {
            // The timer is created stopped; it only runs after Refash gets a non-empty code.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMinutes(2);
            timer.Tick += Timer_Tick;
            _aIService = aIService;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Stopping here makes the timer fire once per successful fetch instead of repeating
            // every two minutes.
            IsExpire=true;
            timer.Stop();
        }

        private Action closeAI;

        public Action CloseAI
        {
            get { return closeAI; }
            set
            {
                // The equality guard skips PropertyChanged when the same delegate is assigned
                // again.
                if (object.Equals(this.closeAI, value))
                    return;
                this.closeAI = value;
                this.OnPropertyChanged(nameof(CloseAI));
            }
        }

        private Thickness margin;

        public Thickness Margin
        {
          get { return margin; }
          set
          {
            if (this.margin == value)
              return;
            this.margin = value;
            this.OnPropertyChanged(nameof (Margin));
          }
        }
        private Prism.Commands.DelegateCommand refashCommand;

        public Prism.Commands.DelegateCommand RefashCommand
        {
          get { return this.refashCommand; }
          set
          {
            if (object.Equals(this.refashCommand, value))
              return;
            this.refashCommand = value;
            this.OnPropertyChanged(nameof (RefashCommand));
          }
        }

        private BitmapImage qRCodeImage;

        public BitmapImage QRCodeImage
        {
          get { return qRCodeImage; }
          set
          {
            if (object.Equals(this.qRCodeImage, value))
              return;
            this.qRCodeImage = value;
            this.OnPropertyChanged(nameof (QRCodeImage));
          }
        }
        private bool isExpire;
        public bool IsExpire
        {
          get { return isExpire; }
          set
          {
            if (this.isExpire == value)
              return;
            this.isExpire = value;
            this.OnPropertyChanged(nameof (IsExpire));
          }
        }
        DispatcherTimer timer;

        public bool IsNavigationTarget(Prism.Regions.NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(Prism.Regions.NavigationContext navigationContext)
        {
            // The null-conditional call does nothing when no callback was ever supplied.
            CloseAI?.Invoke();
        
        }

        public void OnNavigatedTo(Prism.Regions.NavigationContext navigationContext)
        {
      
            var parameters=navigationContext.Parameters;
            var closeAI= parameters.GetValue<Action>("CloseAI");
            // Only a non-null callback replaces the stored one, so a navigation without "CloseAI"
            // keeps the earlier callback.
            if (closeAI !=null)
            {
                this.CloseAI = closeAI;
            }
            var margin=  parameters.GetValue<Thickness>("Margin");
            this.Margin = margin;
            // The fetch starts before InitCommand runs. Each navigation replaces RefashCommand
            // with a new instance, and the setter raises the change for the binding.
            RefashMethod();
            InitCommand();

        }
       
        public override void InitCommand()
        {
            RefashCommand=new DelegateCommand(RefashMethod);
        }

        public void RefashMethod()
        {
            // The task is not awaited; Refash handles an exception from GetAICode or from building
            // the image itself.
            Refash();
        }
        async Task Refash()
        {
            try
            {
            var strCode= await _aIService.GetAICode();
            if (!string.IsNullOrEmpty(strCode))
            {
                // On success the image is replaced, the expired flag is cleared, and the timer
                // starts. For example, a fetch at minute 0 leaves IsExpire false until the tick at
                // minute 2.
                QRCodeImage=QrCoderHelper.GenerateQRCode(strCode);
                IsExpire=false;
                timer.Start();
            }
            else
            {
                // A null or empty code counts as a failure. The timer is not started, so the view
                // stays expired until the next refresh.
                Toast.Show("二维码获取失败", MessageBoxImage.None);
                IsExpire=true;
            }
            }
            catch (Exception)
            {
                // An exception from the service or from building the image gives the same toast
                // and expired state as an empty code.
                Toast.Show("二维码获取失败", MessageBoxImage.None);
                IsExpire=true;
            }

        }
    }
}
