public enum TG_CityLanguageEnum{
  en, //English
  id, //Indonesian
  zh, //Chinese
  ja, //Japanese
  de, //German
  it, //Italia
  fr, //French
  es, //Spanish
  ru, //Russian
  pt, //Portuguese
  sw, //Swahili
  tl, //Tagalog
  th, //Thailand
  ko, //Korean
  ar, //Arabic
}
