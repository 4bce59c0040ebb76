/*
 * Renders one billing activity row. It picks an invoice layout or a payment layout each time the
 * view's binding context changes. The constructor subscribes the handler after
 * InitializeComponent, so the named elements exist when it runs. For type "Invoice" the handler
 * shows the statement block with a localized title and a date range. Otherwise it shows the check
 * block with payment fields bound to the model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using SELREBEX.Foundation.Member.DataContracts.Billing.Activitites;

using Member.NativeApp.Content;


namespace Member.NativeApp.Views.Componenets.Billing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BillingActivityItemView : ContentView
    {
        /// <summary>
        /// Holds the context cast by the handler; it is null when the context is not an
        /// ActivityResponseModel, and then the row is left unchanged.
        /// </summary>
        ActivityResponseModel bindingModel;

        public BillingActivityItemView()
        {
            InitializeComponent();

            BindingContextChanged += BillingActivityItemView_BindingContextChanged;
        }

        private void BillingActivityItemView_BindingContextChanged(object sender, EventArgs e)
        {
            bindingModel = BindingContext as ActivityResponseModel;

            if (bindingModel != null)
            {
                // The match is exact and case-sensitive, so any other value takes the payment
                // branch.
                if (bindingModel.Type == "Invoice")
                {
                    StatementContentBlock.IsVisible = true;
                    CheckContentBlock.IsVisible = false;

                    ItemType.Text = ContentProvider.Current.Dictionaries["billing.billingActivityComponent.activityStatementItemTitle"];
                    ItemNumber.SetBinding(Label.TextProperty, "InvoiceNumber");
                    InvoiceDueDate.SetBinding(Label.TextProperty, "Date",
                            stringFormat: "{0:MMM dd, yyyy}");

                    // The range is formatted once, not bound; .Value throws if StartDate or
                    // EndDate is null.
                    StartDate.Text = string.Format("{0:MMM dd,yyyy} - {1:MMM dd,yyyy}",
                                                        bindingModel.StartDate.Value.Date,
                                                        bindingModel.EndDate.Value.Date);
                }
                else
                {
                    StatementContentBlock.IsVisible = false;
                    CheckContentBlock.IsVisible = true;

                    // Reversal rows get a fixed dictionary title instead of the bound payment
                    // method description.
                    if (bindingModel.IsReversalPayment)
                    {
                        ItemType.Text = ContentProvider.Current.Dictionaries["billing.billingActivityComponent.activityReversalItemTitle"];
                    }
                    else
                    {
                        ItemType.SetBinding(Label.TextProperty, "PaymentMethodDesc");
                    }

                    // "C2" uses the current culture's currency with two decimals, so 12.5 shows as
                    // $12.50 under en-US.
                    ItemAmount.SetBinding(Label.TextProperty, "ReceiptAmount",
                        stringFormat: "{0:C2}");

                    ItemNumber.SetBinding(Label.TextProperty, "CheckNumber");
                    DueDate.SetBinding(Label.TextProperty, "ReceiptCreateDate",
                            stringFormat: "{0:MMM dd, yyyy}");
                }
            }
        }
    }
}
