using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Fetches a remote list of ad fields and shows one of its images as a clickable banner on
/// reklambuton.
/// </summary>
public class MainAd : MonoBehaviour {
	private WWW wwwresim; // resim indirici
    public Button reklambuton; // reklam burada düğmeye basılınca link açılır
    void Start () { // oyuna girildiğinde ilk yapılan işlemler    
      // Compared with the first field of the downloaded list: when they match, the alternative
      // image and link are used instead of the advertised ones.
      PlayerPrefs.SetString("uygulamano", "38"); //  Playerprefs te uygulamano diye bir değişken oluturduk sonrasında
                                                    // Oluşturduğumuz değişkene 38 olarak attık
                                                    // Bir sonraki grep kodunda uygulama numarası 38 olan oyunu bulacak
                                                    // reklamını gösterecek kontrolü kendi üzerinde sağlayacak.
      string url = "https://adpanel.example/p/kodlar.html";
      WWW www = new WWW(url);
      StartCoroutine(WaitForRequest(www));
	}
    public void OylamaButton() {
       
            Application.OpenURL("market://details?id=com.nortenix.trafficrace2016");
       

    }
    /// <summary>
    /// A reply that fails to split into the expected fields disables the button and stops before
    /// anything is saved to PlayerPrefs.
    /// </summary>
    private IEnumerator WaitForRequest(WWW www)
    {
        yield return www;
        {
          
            if (www.error == null) // eğer bir error yoksa bağlantı sağlanmışsa

            {
           
                // Only the first two 'ö' parts are read, and fewer than two disables the button.
                string[] words = www.data.Split('ö'); // Stringden gelen ö lere göre diziyoruz iki tane olacak biri geri kalan biri reklam bilgies
                // 0 gereksiz bilgiler 1 reklam bilgileri
                if (words.Length < 2)
                {
                    reklambuton.enabled = false;
                    yield break;
                }
                PlayerPrefs.SetString("gereksiz", words[0]); // Playerprefs le geriksiz diye bir değişken yapıp words[0] ı attık
                PlayerPrefs.SetString("gerekli", words[1]); // burada ise reklam bilgilerini gerekli diye bir Playerprefs e attık.
                // The second part must hold at least seven 'ç' fields, read by position 0 to 6 in
                // the order listed below. Extra fields are ignored.
                string[] bolunenson = words[1].Split('ç'); // word[1] den gelen bilgileri sıırıyoruz çerçüik işaretine göre
                if (bolunenson.Length < 7)
                {
                    reklambuton.enabled = false;
                    yield break;
                }
                /*bilgiler deva şekilde burada
                 * reklamverilenuygulamano
                reklamverilenuygulamaurl
                reklamverilenuygulamaresimurl
                Alternatifreklamurl
                Alternatifresimurl
                reklamtamekrangosterimsikligi
                reklamaktifpasif
                 */
                PlayerPrefs.SetString("reklamverilenuygulamano", bolunenson[0]); // Çok sayıda reklamı sonunda rastgele da verdiğimiz reklamı
// bilmek ve geri sayıma alabilmek için reklam verilen uygulamanın ismini bir değişkene attık.

                PlayerPrefs.SetString("reklamverilenuygulamaurl", bolunenson[1]); // burada reklamı verilen uygulamanıın urlsini attık
            PlayerPrefs.SetString("reklamverilenuygulamaresimurl", bolunenson[2]); // burada reklamı  verilen  uygulamanın resmini attık

            PlayerPrefs.SetString("alternatifreklamurl", bolunenson[3]); // Alternatiif değişkenlere 
            PlayerPrefs.SetString("alternatifresimurl", bolunenson[4]);  //  Atiliyor alttaki gibi 
            PlayerPrefs.SetString("reklamtamekrangosterimsikligi", bolunenson[5]);
            PlayerPrefs.SetString("reklamaktifpasif", bolunenson[6]);



            // aktif pasif kontrolü
            if (PlayerPrefs.GetString("reklamaktifpasif") == "1") // eğer aktif pasif değişkeni 1 se yani aktifse bilgi olarak aşğıdakiler yapılacak
            /* reklamaktifpasif isimli değişkenimiz 1 yani açık sa reklamlar gözükecek */

            {
                // The defaults differ, so a missing number on either side counts as no match.
                if (PlayerPrefs.GetString("uygulamano", "1") == PlayerPrefs.GetString("reklamverilenuygulamano", "0"))// playerprefse uygulamano diye bir değişken attık 38 olarak
                {
                    StartCoroutine(Loadfromweb(bolunenson[4])); // eğer uygulamaların ikiside uyuşursa alternatif reklamları göster
                }
                else
                {
                    StartCoroutine(Loadfromweb(bolunenson[2])); // eğer uygulamalar uyuşmaz ise reklam verilen uygulamaları göster
                }
            }
           
            // This enables the Button component only. The image appears once Loadfromweb has set a
            // sprite.
            reklambuton.enabled = true; // düğmeyi aktif et
          }

            else
            {

                Debug.Log("WWW Error: " + www.error); // son hata bilgisi
                reklambuton.enabled = false; // görünmesin eğer bir hata varsa url bulunamadıysa
            }
       
        }
    }

        /// <summary>
        /// Downloads the banner image and puts it on the button. If no texture of at least 480 x 320
        /// arrives, the image is left unchanged.
        /// </summary>
        private IEnumerator Loadfromweb(string url)
    {
        
   
		WWW imageURLWWW = new WWW (url);
       
       
		yield return imageURLWWW;
		
        
		Texture2D texture = imageURLWWW.texture; // each read of texture makes a new one, so it is read once
        if (texture != null && texture.width >= 480 && texture.height >= 320) { // resim doluysa alttakiler çalışacak
			// Get a sprite
            // The rectangle takes 480 by 320 pixels from the texture's bottom-left corner, so the
            // image is expected to be at least that size. The pivot sits at that corner.
            Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, 480, 320), Vector2.zero);
			
			//assign the sprite to the button's image
			
			reklambuton.image.sprite = sprite;
           
            // show the button's image
			reklambuton.image.enabled = true;

        }

       

    }
	
	
	/// <summary>
	/// Uses the same number match as the image choice, so the link opened goes with the image
	/// shown. If nothing was saved, an empty URL is opened.
	/// </summary>
	public void kendireklaminagit() // burada reklam banner butonuna tıklanınca açılacak olan site belirleniyor
    {
      
        if (PlayerPrefs.GetString("uygulamano", "38") == PlayerPrefs.GetString("reklamverilenuygulamano", "0"))
        {
            Application.OpenURL(PlayerPrefs.GetString("alternatifreklamurl", string.Empty));
        }
        else
        {
            Application.OpenURL(PlayerPrefs.GetString("reklamverilenuygulamaurl", string.Empty));

        }
    }
}
