/*
 * xUnit tests for the Ayarlar settings store. The constructor points the XDG config and data roots
 * into a fresh temporary folder, and Dispose deletes that folder, so each test starts without a
 * settings file. Tests either write the file by hand through Yaz or round-trip values through
 * Kaydet and Yukle, then check the loaded fields and the raw file contents.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace HizliBulutMasaustu
{
    // Her test kendi geçici klasöründe çalışır; Mono ApplicationData ve LocalApplicationData'yı
    // XDG_CONFIG_HOME / XDG_DATA_HOME'dan her çağrıda okur. Tek sınıf: testler sırayla koşar.
    public class AyarlarTestleri : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own GUID-named folder.
        /// </summary>
        private readonly string kok = Path.Combine(Path.GetTempPath(), "hbm-" + Guid.NewGuid());

        public AyarlarTestleri()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(kok, "config"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(kok, "data"));
        }

        public void Dispose()
        {
            Directory.Delete(kok, true);
        }

        /// <summary>
        /// Expected settings file under the config root; Yaz and the raw-content checks rely on
        /// Ayarlar using exactly this path.
        /// </summary>
        private string Dosya => Path.Combine(kok, "config", "HizliBulutMasaustu", "ayarlar.txt");

        /// <summary>
        /// Lets tests feed hand-made or broken key=value files to Yukle.
        /// </summary>
        private void Yaz(string icerik)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Dosya));
            File.WriteAllText(Dosya, icerik);
        }

        /// <summary>
        /// Mimics a login form: load, set the login fields and both flags, save, then return a
        /// fresh load so assertions see only what the file kept.
        /// </summary>
        private static Ayarlar Giris(bool hatirla, bool sifreKaydet)
        {
            Ayarlar a = Ayarlar.Yukle();
            a.FirmaKodu = "F1";
            a.KullaniciAdi = "ali";
            // The '=' and Turkish letters check that the key separator and non-ASCII text survive
            // storage.
            a.Sifre = "p@ss=şğ";
            a.BeniHatirla = hatirla;
            a.SifreyiKaydet = sifreKaydet;
            a.Kaydet();
            return Ayarlar.Yukle();
        }

        [Fact]
        public void GirisHatirlanir()
        {
            Ayarlar y = Giris(true, true);
            Assert.Equal("F1", y.FirmaKodu);
            Assert.Equal("ali", y.KullaniciAdi);
            Assert.Equal("p@ss=şğ", y.Sifre);
            // The raw file must not contain the plain password, so it is stored in a transformed
            // form.
            Assert.DoesNotContain("p@ss", File.ReadAllText(Dosya));
        }

        [Fact]
        public void HatirlaVeSifreKaydetKapali()
        {
            // Remember on but save-password off: the user name is kept and the password comes back
            // empty.
            Ayarlar y = Giris(true, false);
            Assert.Equal("ali", y.KullaniciAdi);
            Assert.Equal("", y.Sifre);

            // A full login is saved first, so the next call proves that turning remember off
            // clears values already stored.
            Giris(true, true);
            y = Giris(false, true);
            Assert.Equal("", y.FirmaKodu);
            Assert.Equal("", y.KullaniciAdi);
            Assert.Equal("", y.Sifre);
        }

        [Fact]
        public void CozulemeyenSifreBosGelir()
        {
            // A base64 password that cannot be decrypted loads as empty without losing the other
            // fields, even with the keys in a different order.
            Yaz("hatirla=1\nsifre=" + Convert.ToBase64String(new byte[40]) + "\nfirma=F1\nkullanici=ali\n");
            Ayarlar y = Ayarlar.Yukle();
            Assert.Equal("", y.Sifre);
            Assert.Equal("F1", y.FirmaKodu);
            Assert.Equal("ali", y.KullaniciAdi);
        }

        [Fact]
        public void YazicilarKodSayfasiZoomKalir()
        {
            CultureInfo onceki = Thread.CurrentThread.CurrentCulture;
            // Turkish culture writes decimals with a comma, so this checks that zoom 1.25 is
            // stored and read independently of culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("tr-TR");
            try
            {
                Ayarlar a = Ayarlar.Yukle();
                a.FisYazici = "Termal 80";
                a.EtiketYazici = "qsPrinter";
                a.KodSayfasi = 1254;
                a.Zoom = 1.25;
                a.Kaydet();
                Ayarlar y = Ayarlar.Yukle();
                Assert.Equal("Termal 80", y.FisYazici);
                Assert.Equal("qsPrinter", y.EtiketYazici);
                Assert.Equal(1254, y.KodSayfasi);
                Assert.Equal(1.25, y.Zoom);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = onceki;
            }
        }

        [Fact]
        public void DosyasizVeBozukDegerlerVarsayilanKalir()
        {
            Ayarlar y = Ayarlar.Yukle();
            Assert.Equal(857, y.KodSayfasi);
            Assert.Equal(0.8, y.Zoom);
            Assert.False(y.BeniHatirla);

            // A non-numeric code page and zoom 9 are both rejected, leaving the defaults 857 and
            // 0.8.
            Yaz("zoomvar=2\nkodsayfasi=abc\nzoom=9\n");
            y = Ayarlar.Yukle();
            Assert.Equal(857, y.KodSayfasi);
            Assert.Equal(0.8, y.Zoom);
        }

        [Fact]
        public void EskiZoomBirKezSifirlanir()
        {
            // Without a zoomvar key, zoom 1.5 is reset once to 0.8 and ZoomVar becomes 2; after a
            // save, 1.5 is kept.
            Yaz("zoom=1.5\n");
            Ayarlar a = Ayarlar.Yukle();
            Assert.Equal(0.8, a.Zoom);
            Assert.Equal(2, a.ZoomVar);
            a.Zoom = 1.5;
            a.Kaydet();
            Assert.Equal(1.5, Ayarlar.Yukle().Zoom);

            // With zoomkullanici=1, the stored 1.5 survives even without zoomvar.
            Yaz("zoom=1.5\nzoomkullanici=1\n");
            Assert.Equal(1.5, Ayarlar.Yukle().Zoom);
        }

        [Fact]
        public void WebView2KlasoruOlusur()
        {
            // The folder must lie under the XDG data root and already exist once the call returns.
            string k = Ayarlar.WebView2VeriKlasoru();
            Assert.Equal(Path.Combine(kok, "data", "HizliBulutMasaustu", "WebView2"), k);
            Assert.True(Directory.Exists(k));
        }
    }
}
