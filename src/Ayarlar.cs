/*
 * Stores login details, printer choices, code page and zoom in a per-user application data folder
 * as UTF-8 key=value lines, and gives WebView2 a separate cache folder under local application
 * data. Yukle starts from a fresh instance with defaults and overwrites fields from the keys it
 * recognises. It then resets any zoom left by an older settings version and stamps the current
 * version number. Kaydet writes the fields back in the same format, storing the password only as
 * Base64 of a DPAPI blob tied to the current Windows user. Both methods swallow exceptions, so a
 * failed read gives defaults and a failed write is lost silently.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace HizliBulutMasaustu
{
    /// <summary>
    /// Son kullanılan giriş bilgilerini %AppData%'ta saklar (Beni Hatırla).
    /// Şifre Windows DPAPI ile şifrelenir (sadece bu kullanıcı çözebilir).
    /// </summary>
    public class Ayarlar
    {
        /// <summary>
        /// Kaydet writes FirmaKodu and KullaniciAdi only when BeniHatirla is true, and Sifre only
        /// when SifreyiKaydet is also true and the password is not empty.
        /// </summary>
        public string FirmaKodu = "";
        public string KullaniciAdi = "";
        public string Sifre = "";
        public bool BeniHatirla;
        public bool SifreyiKaydet;
        public string FisYazici = "";   // fiş yazıcı adı (standart/termal)
        public string EtiketYazici = ""; // etiket yazıcı adı (qsPrinter vb.)
        // Yazıcı kod sayfası: Türkçe (ş,ü,ö...) karakterlerin doğru basılması için.
        // 857 = Türkiye (PC857). Bazı etiket yazıcılarda 1254/1252/437 gerekir;
        // Ayarlar penceresinden değiştirilebilir.
        public int KodSayfasi = 857;

        // WebView sayfa büyütme (ctrl +/-). Varsayılan %80.
        public double Zoom = VarsayilanZoom;
        // ZoomVar: ayar dosyasının zoom sürümü. Eski sürümlerden kalan ve
        // kullanıcının seçmediği zoom, Yukle'de varsayılana çekilir.
        public const double VarsayilanZoom = 0.8;
        /// <summary>
        /// If ZoomVar is below this number and ZoomKullanici is false, Yukle resets Zoom to the
        /// default. A file with no zoomvar line reads as 0, so it triggers that reset.
        /// </summary>
        private const int ZoomVarsayilanSurum = 2;
        public int ZoomVar;
        // true = zoom kullanıcının bilinçli ayarı; Yukle bu durumda zoomu değiştirmez.
        public bool ZoomKullanici;

        /// <summary>
        /// The folder is created on demand, so callers can write to the returned path without
        /// checking that it exists.
        /// </summary>
        private static string KlasorYolu()
        {
            string k = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "HizliBulutMasaustu");
            if (!Directory.Exists(k)) Directory.CreateDirectory(k);
            return k;
        }

        private static string DosyaYolu() => Path.Combine(KlasorYolu(), "ayarlar.txt");

        /// <summary>
        /// WebView2 kullanıcı veri (cache) klasörü — %LocalAppData% altında.
        /// </summary>
        public static string WebView2VeriKlasoru()
        {
            string k = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                "HizliBulutMasaustu",
                "WebView2");
            if (!Directory.Exists(k)) Directory.CreateDirectory(k);
            return k;
        }

        public static Ayarlar Yukle()
        {
            Ayarlar a = new Ayarlar();
            try
            {
                string yol = DosyaYolu();
                // A missing file gives an empty array, so only the defaults and the zoom
                // normalisation below apply.
                string[] satirlar = File.Exists(yol) ? File.ReadAllLines(yol, Encoding.UTF8) : new string[0];
                foreach (string s in satirlar)
                {
                    int esit = s.IndexOf('=');
                    // Lines without '=' and lines starting with '=' are skipped. Only the first
                    // '=' splits the line, so a value may contain '=', as Base64 padding does:
                    // "sifre=QUJD==" gives the value "QUJD==".
                    if (esit <= 0) continue;
                    string anahtar = s.Substring(0, esit);
                    string deger = s.Substring(esit + 1);
                    // Unknown keys are ignored. If a key appears twice, the later line wins.
                    switch (anahtar)
                    {
                        case "firma": a.FirmaKodu = deger; break;
                        case "kullanici": a.KullaniciAdi = deger; break;
                        case "hatirla": a.BeniHatirla = deger == "1"; break;
                        case "sifrekaydet": a.SifreyiKaydet = deger == "1"; break;
                        case "fisyazici": a.FisYazici = deger; break;
                        case "etiketyazici": a.EtiketYazici = deger; break;
                        case "kodsayfasi":
                            if (int.TryParse(deger, out int kp)) a.KodSayfasi = kp;
                            break;
                        case "zoom":
                            // Invariant culture matches Kaydet's output, so "0.8" parses even
                            // where the system decimal separator is a comma. Values outside the
                            // open range 0.2–5.0 keep the current Zoom.
                            if (double.TryParse(deger,
                                System.Globalization.NumberStyles.Float,
                                System.Globalization.CultureInfo.InvariantCulture,
                                out double z) && z > 0.2 && z < 5.0)
                                a.Zoom = z;
                            break;
                        case "zoomvar":
                            if (int.TryParse(deger, out int zv)) a.ZoomVar = zv;
                            break;
                        case "zoomkullanici":
                            a.ZoomKullanici = deger == "1";
                            break;
                        case "sifre":
                            if (deger != "")
                            {
                                // This inner catch keeps invalid Base64, or a blob that the
                                // current user cannot decrypt, from stopping the rest of the
                                // parse. Sifre then stays empty.
                                try
                                {
                                    byte[] cipher = Convert.FromBase64String(deger);
                                    byte[] plain = ProtectedData.Unprotect(
                                        cipher, null, DataProtectionScope.CurrentUser);
                                    a.Sifre = Encoding.UTF8.GetString(plain);
                                }
                                catch { /* eski/bozuk kayıt — sessizce geç */ }
                            }
                            break;
                    }
                }
            }
            catch { }
            // Eski sürümden kalan ve kullanıcının seçmediği zoom → varsayılan 0.8.
            if (!a.ZoomKullanici && a.ZoomVar < ZoomVarsayilanSurum)
                a.Zoom = VarsayilanZoom;
            // Kaydet saves this stamp, so the reset happens only once. For example, an old file
            // with zoom=1.2 and no zoomvar loads as 0.8; after a save, the next load keeps the
            // saved zoom.
            a.ZoomVar = ZoomVarsayilanSurum;
            return a;                            // şifre çözülemezse sadece şifre boş gider
        }

        public void Kaydet()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // These keys must match the cases in Yukle. Booleans are written as 1 or 0 because
                // Yukle treats only "1" as true.
                sb.AppendLine("hatirla=" + (BeniHatirla ? "1" : "0"));
                sb.AppendLine("sifrekaydet=" + (SifreyiKaydet ? "1" : "0"));
                sb.AppendLine("fisyazici=" + FisYazici);
                sb.AppendLine("etiketyazici=" + EtiketYazici);
                sb.AppendLine("kodsayfasi=" + KodSayfasi);
                sb.AppendLine("zoom=" + Zoom.ToString(
                    System.Globalization.CultureInfo.InvariantCulture));
                sb.AppendLine("zoomvar=" + ZoomVar);
                sb.AppendLine("zoomkullanici=" + (ZoomKullanici ? "1" : "0"));
                // When BeniHatirla is false, the firma, kullanici and sifre lines are left out, so
                // the next Yukle loads those fields as empty.
                if (BeniHatirla)
                {
                    sb.AppendLine("firma=" + FirmaKodu);
                    sb.AppendLine("kullanici=" + KullaniciAdi);
                    string sifreKayit = "";
                    if (SifreyiKaydet && Sifre.Length > 0)
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(Sifre);
                        byte[] cipher = ProtectedData.Protect(
                            plain, null, DataProtectionScope.CurrentUser);
                        sifreKayit = Convert.ToBase64String(cipher);
                    }
                    // When the password is not being saved, an empty sifre line is still written,
                    // and Yukle skips an empty value.
                    sb.AppendLine("sifre=" + sifreKayit);
                }
                // Each save rewrites the whole file, so any key not written above is dropped.
                File.WriteAllText(DosyaYolu(), sb.ToString(), Encoding.UTF8);
            }
            catch { }
        }
    }
}
