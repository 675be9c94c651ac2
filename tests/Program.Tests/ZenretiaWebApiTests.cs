/*
 * Checks the web client's calls against the local BIM service: information and prices for a key,
 * the error for an unknown key, the web GUI's preset, search and pick flow, DINSPEC feature sets,
 * and the password encryption used for stored settings. ZenretiaKeys holds the catalogue keys and
 * a factory that starts the server before asking for the client. As a result, the test class's
 * field gets a client aimed at that server.
 */
using System.Net;
using Xunit;
using ZENRETIA.ForAutoCAD.WebApi;
using ZENRETIA.ForAutoCAD.WebApi.BIMServiceReference;
using ZENRETIA.ForAutoCAD.WebApi.Properties;

namespace Program.Tests
{
    /// <summary>The catalogue keys of the stand-in BIM service.</summary>
    public static class ZenretiaKeys
    {
        /// <summary>
        /// Keys shared by the tests; Schacht is the one the search for "bord" must not return.
        /// </summary>
        public const string Hochbord = "0080.001-002-001.01", Tiefbord = "0080.001-002-002.01", Asphalt = "0080.002-001-001.01", Schacht = "0009.001-001-001.01";

        /// <summary>The client (012) pointed at the stand-in service that the test run started.</summary>
        public static ZENRETIAService Service()
        {
            // Start comes first so the address setting points at the local server when the client
            // is fetched.
            ZenretiaServer.Start();
            return ZENRETIAService.GetInstance(NLog.LogManager.GetLogger("tests"), out _);
        }
    }

    public class ZenretiaWebApiTests
    {
        /// <summary>
        /// Field initializer, so it runs for each test instance and starts the server if needed.
        /// </summary>
        private readonly ZENRETIAService service = ZenretiaKeys.Service();

        [Fact]
        public async Task InformationOfAKnownKeyHasCaptionPricesAndTaxonomies()
        {
            var info = await BIMInformation.CreateAsync(service, ZenretiaKeys.Hochbord);

            Assert.Equal("Hochbord aus Beton", info.Description);
            Assert.Equal("Hochbord 15/30 setzen", info.ShortDescription);
            Assert.Equal(("520", "23-11 23 00", "Ss_30_12", "080"), (info.Taxonomy.DIN276, info.Taxonomy.OmniClass, info.Taxonomy.UniClass, info.Taxonomy.WorkCategory));
            Assert.Equal("m", info.DetailPricing.QuantityUnit);
            var items = info.DetailPricing.WorkItems;
            Assert.Equal(new[] { "Hochbord setzen", "Aushub Bordgraben", "Baustelleneinrichtung anteilig" }, items.Select(i => i.CaptionShort));
            // Pricing splits the price parts: 12.5 + 18 + 3.2 + 0.8 = 34.5.
            var price = new Pricing(items[0].PriceParts);
            Assert.Equal((12.5m, 18m, 3.2m, 0.8m, 34.5m), (price.Wage, price.Material, price.Equipment, price.Other, price.Sum));
            // The third item has its own unit, St, apart from the element's m.
            Assert.Equal("St", items[2].QuantityUnit);
            // The STLB group arrives with its kinds of properties.
            var group = items[0].Group;
            // Each property arrives as its own subclass, checked with IsType; the second item has
            // no group.
            Assert.Equal(101, Assert.IsType<STLBDomainProperty>(group.Properties[0]).Id);
            Assert.Equal(0.15m, Assert.IsType<STLBNumericProperty>(group.Properties[1]).NumericValue);
            Assert.Equal("Beton C30/37", Assert.IsType<STLBSpan>(Assert.Single(Assert.IsType<STLBComplementProperty>(group.Properties[2]).EditableText)).Text);
            Assert.Null(items[1].Group);
        }

        [Fact]
        public async Task AKeyWithoutDescriptionIsTakenForAMissingSignIn()
        {
            // A key the service cannot describe throws with the not-logged-in text from the
            // client's resources.
            var e = await Assert.ThrowsAsync<Exception>(() => BIMInformation.CreateAsync(service, "9999.999-999-999.99"));
            Assert.Equal(new System.Resources.ResourceManager("ZENRETIA.ForAutoCAD.WebApi.Properties.Resources", typeof(ZENRETIAService).Assembly).GetString("ErrorUserNotLoggedIn"), e.Message);

            // No key asks nothing and gives empty information.
            var none = await BIMInformation.CreateAsync(service, "");
            Assert.Null(none.Description);
            Assert.Null(none.DetailPricing);
            Assert.Null(none.Taxonomy.DIN276);
        }

        [Fact]
        public async Task AKeyPickedInTheWebGuiIsTheCurrentKey()
        {
            // The callback name given here is where a pick redirects to.
            service.InitializeGui("autocadBimCallback", true);
            var url = await service.PresetGuiBIMKeyAsync(ZenretiaKeys.Asphalt);
            // Redirects are not followed, so the pick's redirect status and its Location can be
            // checked.
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            Assert.Contains(ZenretiaKeys.Asphalt, await http.GetStringAsync(url));

            var search = await http.GetStringAsync(await service.PresetGuiSearchAsync("bord"));
            Assert.Contains(ZenretiaKeys.Tiefbord, search);
            Assert.DoesNotContain(ZenretiaKeys.Schacht, search);

            // The select path is resolved against the GUI URL; picking sets the current key that
            // the client then reads back.
            var pick = await http.GetAsync(new Uri(new Uri(url), "select?key=" + ZenretiaKeys.Asphalt));
            Assert.Equal(HttpStatusCode.Redirect, pick.StatusCode);
            Assert.EndsWith("autocadBimCallback", pick.Headers.Location.AbsolutePath);
            Assert.Equal(ZenretiaKeys.Asphalt, await service.GetCurrentBIMKeyAsync());
        }

        [Fact]
        public async Task FeatureSetsAnswerTheMatchingKeyAndAnUnknownSetFails()
        {
            var hochbord = await service.GetDINSPECFeaturesAsync(ZenretiaKeys.Hochbord);
            var tiefbordValue = (await service.GetDINSPECFeaturesAsync(ZenretiaKeys.Tiefbord)).FeatureValues.Single();

            // The answer follows the feature values, not the key passed: Hochbord's own values
            // give Hochbord even with Tiefbord passed.
            Assert.Equal(ZenretiaKeys.Hochbord, await service.SetDINSPECFeaturesAsync(hochbord, ZenretiaKeys.Tiefbord));
            // Tiefbord's value plus an unknown numeric feature still matches Tiefbord.
            hochbord.FeatureValues = new[] { tiefbordValue, new DINSPECNumericFeatureValueIdentification { FeatureId = Guid.NewGuid(), Value = 12.5m } };
            Assert.Equal(ZenretiaKeys.Tiefbord, await service.SetDINSPECFeaturesAsync(hochbord, ZenretiaKeys.Hochbord));

            // An unknown element id makes the service fault.
            hochbord.ElementId = Guid.NewGuid();
            await Assert.ThrowsAsync<System.ServiceModel.FaultException>(() => service.SetDINSPECFeaturesAsync(hochbord, null));
        }

        [Theory]
        [InlineData(false, "geheim", "geheim")]
        [InlineData(true, "geheim", "")]
        [InlineData(false, null, "")]
        public void PasswordsDecryptForTheSameUserOnly(bool tamper, string password, string expected)
        {
            // A string that is not base64 and a tampered ciphertext both decrypt to empty instead
            // of throwing; flipping the lowest bit of the last byte is enough to spoil it.
            var stored = password == null ? "not base64!" : password.Encrypt();
            if (tamper)
            {
                var bytes = Convert.FromBase64String(stored);
                bytes[^1] ^= 1;
                stored = Convert.ToBase64String(bytes);
            }
            Assert.Equal(expected, stored.Decrypt());
        }
    }
}
