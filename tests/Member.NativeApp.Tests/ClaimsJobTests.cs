/*
 * Checks the claims screens end to end and a few claim rules directly. The end-to-end tests start
 * an AppSession, sign in, tap through the app with text commands, then read the rendered screen,
 * the server's Store or the files the FilePicker stub hands over; the theories build a view model
 * or call a helper with no server at all. SubmitForm walks every step of the medical claim form
 * after writing the receipt file that FilePicker.PickFile points at, and clears PickFile
 * afterwards, because that property is static and a later test would otherwise pick the same file.
 */
using System;
using System.IO;
using Member.NativeApp.Helpers;
using Member.NativeApp.ViewModels.Claims.MedicalClaims;
using SELREBEX.Foundation.Member.DataContracts.Claims;
using Xamarin.Essentials;
using Xunit;

namespace Member.NativeApp.Tests
{
    public class ClaimsJobTests
    {
        static AppSession OpenClaims()
        {
            var app = new AppSession();
            app.SignIn("jsmith", "Harbor#2024");
            app.Do("tap Claims");
            return app;
        }

        static string SubmitForm(AppSession app, byte[] receipt)
        {
            // The receipt sits in the session's own data folder, so the session's Dispose deletes
            // it with the rest of the run's data.
            FilePicker.PickFile = Path.Combine(app.DataDir, "receipt.pdf");
            File.WriteAllBytes(FilePicker.PickFile, receipt);
            foreach (var command in new[] { "type editor Twisted ankle", "tap NextButton", "type Procedure code 99213", "type Charges 125", "tap NextButton",
                "tap UploadIcon", "tap attachments.addfromFiles", "tap NextButton", "tap NextButton", "tap CertifySwitch" })
                app.Do(command);
            var screen = app.Do("tap ConfirmButton");
            FilePicker.PickFile = null;
            return screen;
        }

        [Fact]
        public void Claims_list_shows_the_household_claims_and_filters_them_by_member_and_status()
        {
            using var app = OpenClaims();
            var screen = app.Screen;
            Assert.StartsWith("== ClaimsPage", screen);
            foreach (var id in new[] { "C2400111", "C2400107", "R2400108", "C2400105", "C2400104" }) Assert.Contains("Claim # " + id, screen);
            Assert.DoesNotContain("C2400110", screen);

            Assert.StartsWith("== ClaimFiltersPopup", app.Do("tap FilterLabel"));
            app.Do("tap Mary L.");
            app.Do("tap Paid");
            screen = app.Do("tap ApplyFiltersButton");
            Assert.Contains("Applied", screen);
            // Rows are counted by splitting on their prefix: two claims give three pieces, so
            // Length - 1 is 2.
            Assert.Equal(2, screen.Split("Claim # ").Length - 1);
            Assert.Contains("Claim # C2400105", screen);
            Assert.Contains("Claim # C2400104", screen);
        }

        [Fact]
        public void Tapping_a_claim_opens_its_details_services_and_adjustments()
        {
            using var app = OpenClaims();
            var screen = app.Do("tap C2400102");
            Assert.StartsWith("== ClaimDetailsPage", screen);
            Assert.Contains("Label: MRI of knee without contrast", screen);
            Assert.Contains("Label: $920.00", screen);
            screen = app.Do("tap claims.claimDetailsPage.viewMoreButtonText");
            Assert.Equal(2, screen.Split("adjusmentSection.adjustedIDLabel").Length - 1);
            Assert.Contains("Label: $1,400.00", screen);
        }

        [Fact]
        public void Medical_claim_submitted_online_is_stored_by_the_server_and_listed_as_processing()
        {
            using var app = OpenClaims();
            app.Do("tap SubmitButton");
            var screen = app.Do("tap NextButton");
            Assert.Contains("patientDiagnosisTab.emptyAccidentMessage", screen);
            Assert.DoesNotContain("#BackButton", screen);

            // A four-byte receipt is one the server stores; the failure test below sends an empty
            // array and otherwise runs the same form steps.
            Assert.Contains("successModal.title", SubmitForm(app, new byte[] { 37, 80, 68, 70 }));
            var claim = Assert.Single(app.Store.Submitted);
            Assert.Equal("M1000000101", claim.PatientMemberId);
            Assert.Equal("Twisted ankle", claim.Fields["AccOrIllnessDesc"]);
            Assert.Equal("125.00", claim.Fields["Charges0"]);
            Assert.Equal(("receipt.pdf", "application/pdf"), (Assert.Single(claim.Files).Name, claim.Files[0].ContentType));

            Assert.StartsWith("== ClaimsPage", app.Do("tap Ok"));
            screen = app.Do("tap Claims");
            // The claim number and its status are matched across a line break, so carriage returns
            // are removed first and the check holds with either line ending.
            Assert.Contains("Claim # " + claim.ClaimId + " [tap]\nLabel: Processing", screen.Replace("\r", ""));
        }

        [Fact]
        public void Submission_whose_attachment_the_server_could_not_keep_shows_the_error_and_stays_on_the_form()
        {
            using var app = OpenClaims();
            app.Do("tap SubmitButton");
            var screen = SubmitForm(app, Array.Empty<byte>());
            Assert.Contains("errorModal.title", screen);
            Assert.DoesNotContain("successModal.title", screen);
            Assert.StartsWith("== MedicalClaimOnlinePage", app.Do("tap Ok"));
        }

        /// <summary>
        /// Days-ago values become dates, so 0 is today and -1 tomorrow. Traced row by row: today to
        /// today passes; charges of "$" alone fail; tomorrow fails; a start 2 days ago with an end
        /// 3 days ago fails, but passes once oneDay is set; an end of tomorrow fails even after a
        /// start 3 days ago.
        /// </summary>
        [Theory]
        [InlineData("$125.00", 0, 0, true, true)]
        [InlineData("$", 0, 0, true, false)]
        [InlineData("$125.00", -1, -1, true, false)]
        [InlineData("$125.00", 2, 3, false, false)]
        [InlineData("$125.00", 2, 3, true, true)]
        [InlineData("$125.00", 3, -1, false, false)]
        public void Procedure_needs_charges_and_past_dates_that_do_not_end_before_they_start(string charges, int startDaysAgo, int endDaysAgo, bool oneDay, bool valid)
        {
            var procedure = new ProcedureViewModel(p => { })
            {
                Charges = charges, StartDate = DateTime.Today.AddDays(-startDaysAgo), EndDate = DateTime.Today.AddDays(-endDaysAgo), IsOneDayProcedure = oneDay
            };
            Assert.Equal(valid, procedure.IsValid());
        }

        /// <summary>
        /// Case does not matter ("Receipt.PDF" passes), .heic passes only with allowHeic, .txt
        /// fails either way, and the bare "PDF" with isExtension set fails.
        /// </summary>
        [Theory]
        [InlineData("Receipt.PDF", false, false, true)]
        [InlineData("scan.heic", false, false, false)]
        [InlineData("scan.heic", false, true, true)]
        [InlineData("notes.txt", false, true, false)]
        [InlineData("PDF", true, false, false)]
        public void Attachment_must_have_a_listed_extension(string name, bool isExtension, bool allowHeic, bool accepted)
        {
            Assert.Equal(accepted, MediaHelper.IsCorrectExtension(name, isExtension, allowHeic));
        }

        /// <summary>
        /// A lower-case "pending" is shown as "Processing"; equal start and end dates show one
        /// date, different ones a range, each written like "Jan 05, 2026".
        /// </summary>
        [Theory]
        [InlineData("pending", 5, 5, "Processing", "Jan 05, 2026")]
        [InlineData("Denied", 5, 7, "Denied", "Jan 05, 2026 - Jan 07, 2026")]
        public void Claim_row_shows_pending_as_processing_and_a_span_only_for_several_days(string status, int from, int to, string shown, string dates)
        {
            var row = new ClaimListEntryMuleResponseModel { ClaimStatus = status, DateOfServiceStart = new DateTime(2026, 1, from), DateOfServiceEnd = new DateTime(2026, 1, to) };
            Assert.Equal((shown, dates), (row.ClaimStatus, row.DateOfService));
        }
    }
}
