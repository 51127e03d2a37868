/*
 * Exercises the program's startup paths. These are the trial period kept as a stored start time,
 * the purchase and licence key dialogs, storing and removing a registration, the saved interface
 * language, and the global error handler. The tests work on shared static state (AppState,
 * LicenseState.Handle, TextLinks, the UI culture) and on stored values. They drive the forms
 * through TestHelpers, which reads private controls and calls private handlers by name. xUnit
 * builds a new instance for each test, so the constructor and Dispose wrap every test.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Core;
using Xunit;
using static BatchEditOfficeProperties.Tests.TestHelpers;

namespace BatchEditOfficeProperties.Tests
{
    public class StartTests : IDisposable
    {
        public StartTests()
        {
            AppState.IsBatch = true;
            // Removes any registration left by an earlier test, so each test starts from the
            // unregistered case.
            LicenseState.Handle.Unregister();
        }

        public void Dispose()
        {
            // Without a stored trial start, the next LoadSavedLicense begins a fresh trial;
            // resetting the UI culture undoes the language test.
            LicenseState.Handle.DeleteValue(LicenseHandle.TrialStartValue);
            Thread.CurrentThread.CurrentUICulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void FirstStartBeginsTheTrialAndThePurchaseDialogSaysWhichDay()
        {
            LicenseState.Handle.DeleteValue(LicenseHandle.TrialStartValue);

            // With no stored start, loading writes the current time as the trial start, which the
            // check below reads back through ParseDate.
            LicenseValidationDetails details = LicenseState.LoadSavedLicense();

            Assert.False(details.Registered);
            // Day 1 with 29 remaining adds up to the 30-day trial that the label below reports.
            Assert.Equal(1, details.CurrentDays);
            Assert.Equal(29, details.RemainingDays);
            DateTime start = frmPurchase.ParseDate(LicenseState.Handle.ReadValue(LicenseHandle.TrialStartValue));
            Assert.InRange((DateTime.Now - start).TotalMinutes, 0, 1);

            frmPurchase dialog = new frmPurchase(details);
            Assert.Equal("Trial version: day 1 of 30: 29 days remaining.", Get<Label>(dialog, "lbValidity").Text);
            Assert.False(Get<Button>(dialog, "btnBuyRunNoneSelected").Enabled);
            // Five timer ticks run the countdown down to 0 s, and only then is the button enabled.
            for (int i = 0; i < 5; i++)
                Click(dialog, "timer1_Tick");
            Assert.True(Get<Button>(dialog, "btnBuyRunNoneSelected").Enabled);
            Assert.Equal("Remaining time: 0 s", Get<Label>(dialog, "lbTimer").Text);
        }

        [Fact]
        public void TrialCountsFromTheStoredStartAndExpiresAfterThirtyDays()
        {
            // The start is 29 days and 1 hour ago, written in the yyyyMMddHHmmss form that
            // ParseDate reads; this counts as day 30 with 0 remaining.
            LicenseState.Handle.WriteValue(LicenseHandle.TrialStartValue, DateTime.Now.AddDays(-29).AddHours(-1).ToString("yyyyMMddHHmmss"));
            LicenseValidationDetails lastDay = LicenseState.LoadSavedLicense();
            Assert.Equal(30, lastDay.CurrentDays);
            Assert.Equal(0, lastDay.RemainingDays);

            // One more day takes the start past 30 days, so remaining goes negative and IsLicensed
            // turns false; the dialog then shows the expired text with its button and timer off.
            LicenseState.Handle.WriteValue(LicenseHandle.TrialStartValue, DateTime.Now.AddDays(-30).AddHours(-1).ToString("yyyyMMddHHmmss"));
            LicenseValidationDetails expired = LicenseState.LoadSavedLicense();
            Assert.True(expired.RemainingDays < 0);
            Assert.False(LicenseState.IsLicensed);

            frmPurchase dialog = new frmPurchase(expired);
            Assert.Equal(LocalString.sTrialVersionHasExpired, Get<Label>(dialog, "lbValidity").Text);
            Assert.False(Get<Button>(dialog, "btnBuyRunNoneSelected").Enabled);
            Assert.False(Get<System.Windows.Forms.Timer>(dialog, "timer1").Enabled);
        }

        [Fact]
        public void LicenceKeyDialogActivatesOnlineAndTheLicenceStaysUnregistered()
        {
            frmAdeia dialog = new frmAdeia();
            Get<TextBox>(dialog, "txtLicense").Text = "KEY-1234";

            // Click unwraps the reflection wrapper, so this catches the handler's own exception;
            // afterwards the dialog must stay enabled, without an OK result, and nothing may be
            // registered.
            Assert.ThrowsAny<Exception>(() => Click(dialog, "btnOK_Click"));

            Assert.True(dialog.Enabled);
            Assert.NotEqual(DialogResult.OK, dialog.DialogResult);
            Assert.False(LicenseState.LoadSavedLicense().Registered);
        }

        [Fact]
        public void RegistrationIsReadOnlyWhereStoredAndUnregisterRemovesIt()
        {
            Assert.True(LicenseState.StoreProductRegistration("KEY-1234", "a", "b"));
            Assert.True(LicenseState.LoadSavedLicense().Registered);
            Assert.True(LicenseState.IsLicensed);

            Assert.True(LicenseState.Handle.Unregister());
            Assert.False(LicenseState.LoadSavedLicense().Registered);
            // A second Unregister finds nothing to remove and returns false.
            Assert.False(LicenseState.Handle.Unregister());
        }

        [Fact]
        public void ChosenLanguageIsKeptAndAppliedAtTheNextStart()
        {
            frmLanguage dialog = new frmLanguage();
            Get<ComboBox>(dialog, "cmbLanguage").SelectedIndex = Array.IndexOf(frmLanguage.Languages, "de-DE");
            Click(dialog, "btnOK_Click");
            // Clearing the chosen language makes SetLanguages read it back from the stored
            // setting.
            TextLinks.ChoosenLanguage = "";

            frmLanguage.SetLanguages();
            frmLanguage.SetLanguage();

            Assert.Equal("de-DE", TextLinks.ChoosenLanguage);
            Assert.Equal("de-DE", Thread.CurrentThread.CurrentUICulture.Name);
            frmPurchase purchase = new frmPurchase(new LicenseValidationDetails { CurrentDays = 2, RemainingDays = 28 });
            Assert.StartsWith("EtVersuchPatch-Version beginnt 2 Tag", Get<Label>(purchase, "lbValidity").Text);

            // An unknown culture name in the stored setting falls back to en-US.
            RegistryStore.WriteUserSetting(frmLanguage.RegistryLocation, frmLanguage.LanguageValue, "xx-XX");
            frmLanguage.SetLanguages();
            Assert.Equal("en-US", TextLinks.ChoosenLanguage);
        }

        [Fact]
        public void UnhandledErrorIsShownAndTheProgramGoesOn()
        {
            GlobalExceptionHandler.Register();

            // The call must return normally with the message written to the console.
            string shown = CaptureConsole(() => Application.OnThreadException(new InvalidOperationException("broken step")));

            Assert.Contains("broken step", shown);
        }
    }
}
