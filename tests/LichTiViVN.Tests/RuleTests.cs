using System;
using System.Net.Http;
using System.Text;
using LichTiViVN.Contants;
using LichTiViVN.Helpers;
using LichTiViVN.Models;
using LichTiViVN.Selectors;
using LichTiViVN.ViewModels;
using LichTiViVN.Views;
using LichTiViVN.Views.DataTemplates;
using Xamarin.Forms;
using Xunit;
using Program = LichTiViVN.Models.Program;

namespace LichTiViVN.Tests
{
    /// <summary>
    /// The rules that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void Selector_GivesTheGenresTemplateOnlyToAProgrammeWithGenres()
        {
            var selector = new ProgramDataTemplateSelector
            {
                ValidTemplate = new DataTemplate(typeof(ProgramItemTempalte)),
                InvalidTemplate = new DataTemplate(typeof(ProgramItemTempalte2))
            };
            Assert.Same(selector.ValidTemplate, selector.SelectTemplate(new Program { genres = "Phim" }, null));
            Assert.Same(selector.InvalidTemplate, selector.SelectTemplate(new Program { genres = null }, null));
            // An empty string counts as no genres as well, because the selector tests with
            // string.IsNullOrEmpty.
            Assert.Same(selector.InvalidTemplate, selector.SelectTemplate(new Program { genres = "" }, null));
        }

        [Fact]
        public void Programme_GroupKeys_AreTheDay_TheTime_AndTheChannelWithTheDay()
        {
            var program = new Program { showingTime = new DateTime(2024, 3, 5, 19, 7, 0), channel = new Channel { name = "VTV1" } };
            // 19:07 on 5 March 2024 gives "05/03/2024" through dd/MM/yyyy and "19:07" through
            // HH:mm. The search group joins the channel's name and that day with " - ".
            Assert.Equal(("05/03/2024", "19:07", "VTV1 - 05/03/2024"), (program.ShowTimeDate, program.ShowingTimeDisplay, program.GroupForSearch));
        }

        [Fact]
        public void Helper_GivesEmptyForAFailedResponse()
        {
            Assert.NotNull(AppHarness.Alerts);
            Assert.Equal("", Helper.GetStringAsync(UrlContant.NhaCungCapUrl + "/missing").Result);
            Assert.Equal("", Helper.PostURI(new Uri(UrlContant.GetListProgramsUrl + "/missing"), new StringContent("{}", Encoding.UTF8, "application/json")).Result);
            // A mapped endpoint answers with a JSON array of providers, so a successful body
            // starts with "[".
            Assert.StartsWith("[", Helper.GetStringAsync(UrlContant.NhaCungCapUrl).Result);
        }

        [Fact]
        public void SearchTab_Checkboxes_ActAsAPair_AndSetIsAll()
        {
            Assert.NotNull(AppHarness.Alerts);
            var page = new SearchProgramAdv();
            var model = (SearchProgramAdvViewModel)page.BindingContext;
            var all = page.FindByName<CheckBox>("is_all");
            var todayOn = page.FindByName<CheckBox>("is_not_all");
            Assert.True(model.Is_All && all.IsChecked && !todayOn.IsChecked);
            // Checking either box clears the other and sets Is_All to match, so the pair acts as
            // one choice.
            todayOn.IsChecked = true;
            Assert.False(model.Is_All || all.IsChecked);
            all.IsChecked = true;
            Assert.True(model.Is_All && !todayOn.IsChecked);
        }
    }
}
