/*
 * Command-line demo of the settings store. Given three to five arguments, it loads the current
 * settings, overwrites the login fields and saves them. In every case it then reloads from disk
 * and prints each stored value, followed by the WebView2 data folder path.
 */
using System;
using System.Globalization;

namespace HizliBulutMasaustu
{
    /// <summary>
    /// Ayarlar örneği: argümansız son kaydı yazar; FIRMA KULLANICI SIFRE [HATIRLA SIFREKAYDET]
    /// ile giriş formu gibi kaydeder, sonra yeniden yükleyip yazar.
    /// </summary>
    public static class Ornek
    {
        public static int Main(string[] args)
        {
            // One or two arguments cannot supply firm, user and password, so they are rejected
            // with exit code 1; with no arguments the program only prints.
            if (args.Length > 0 && args.Length < 3)
            {
                Console.Error.WriteLine("kullanım: Ornek [FIRMA KULLANICI SIFRE [HATIRLA SIFREKAYDET]]");
                return 1;
            }
            if (args.Length > 0)
            {
                // Starting from the loaded settings keeps the printer, code page and zoom values
                // unchanged when Kaydet writes.
                Ayarlar g = Ayarlar.Yukle();
                g.FirmaKodu = args[0];
                g.KullaniciAdi = args[1];
                g.Sifre = args[2];
                // A missing fourth or fifth argument counts as on; a given one is on only when it
                // is exactly "1", so "0" or "yes" both turn it off.
                g.BeniHatirla = args.Length < 4 || args[3] == "1";
                g.SifreyiKaydet = args.Length < 5 || args[4] == "1";
                g.Kaydet();
            }
            // Reloading instead of printing g shows what survived the save, for example an empty
            // password when saving it was switched off.
            Ayarlar a = Ayarlar.Yukle();
            Console.WriteLine("firma=" + a.FirmaKodu);
            Console.WriteLine("kullanici=" + a.KullaniciAdi);
            Console.WriteLine("sifre=" + a.Sifre);
            Console.WriteLine("hatirla=" + (a.BeniHatirla ? "1" : "0"));
            Console.WriteLine("sifrekaydet=" + (a.SifreyiKaydet ? "1" : "0"));
            Console.WriteLine("fisyazici=" + a.FisYazici);
            Console.WriteLine("etiketyazici=" + a.EtiketYazici);
            Console.WriteLine("kodsayfasi=" + a.KodSayfasi);
            Console.WriteLine("zoom=" + a.Zoom.ToString(CultureInfo.InvariantCulture));
            Console.WriteLine(Ayarlar.WebView2VeriKlasoru());
            return 0;
        }
    }
}
