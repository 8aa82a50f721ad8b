/*
 * Plain property classes that Newtonsoft.Json fills from the login and coupon replies by matching
 * JSON keys to property names. Dates, times, coordinates and prices stay as strings, so any
 * parsing happens wherever they are read. Fields typed JObject hold nested JSON unparsed, so the
 * reply can carry keys that no fixed class declares. The nested classes follow the reply's
 * nesting; for example, a user holds its card and its block record.
 */
using Newtonsoft.Json.Linq;

namespace ZalraVex.Server
{
    #region LoginResponseModel
    // UserModel
    public class UserModel
    {
        public int id { get; set; }

        public string nome { get; set; }

        public string cognome { get; set; }

        public string nome_alias { get; set; }

        public string codice_socio { get; set; }

        /// <summary>
        /// The date text is kept exactly as the server sends it; no format is enforced here.
        /// </summary>
        public string data_nascita { get; set; }
        
        public string sesso { get; set; }
        
        public string stato_nascita { get; set; }

        public string luogo_nascita { get; set; }

        public string cittadinanza { get; set; }

        public string tipo_documento { get; set; }

        public string num_documento { get; set; }
        
        public string stato_residenza { get; set; }

        public string luogo_residenza { get; set; }

        public string indirizzo_residenza { get; set; }
     
        public string cap { get; set; }

        public string telefono { get; set; }

        public string email { get; set; }
        
        public string zalravex_attivazione { get; set; }
        
        /// <summary>
        /// Null when the reply has no card object for this user.
        /// </summary>
        public CardModel tessera { get; set; }
        
        /// <summary>
        /// Stays null when the key is absent or JSON null; when it is set, descrizione carries the
        /// text.
        /// </summary>
        public BlockedModel bloccato { get; set; }
    }
    
    // Blocked Model
    public class BlockedModel
    {
        public int id { get; set; }

        public int id_socio { get; set; }

        public string descrizione { get; set; }
    }
    
    // CardModel
    public class CardModel
    {
        public string codice_tessera { get; set; }

        public int tipo_tessera_id { get; set; }

        public string tipo_tessera { get; set; }

        public string data_scadenza { get; set; }

        public int id_locale { get; set; }

        /// <summary>
        /// Typed int, unlike the bool flags in other models, so a JSON number is expected here.
        /// </summary>
        public int attiva { get; set; }
    }
    
    // ClubModel
    public class ClubModel
    {
        public int id { get; set; }

        public string denominazione_legale { get; set; }

        public string denominazione_pubblica { get; set; }

        public string tipologia { get; set; }

        public string cod_circolo { get; set; }

        public int ultimo_iscritto { get; set; }

        public string piva_codfisc { get; set; }

        public string sdl { get; set; }

        public string pec { get; set; }

        public string presidente { get; set; }
        
        public string stato { get; set; }

        public string comune { get; set; }

        public string indirizzo { get; set; }

        public string cap { get; set; }

        public string regione { get; set; }

        /// <summary>
        /// Coordinates arrive as strings and need parsing before any numeric use.
        /// </summary>
        public string latitudine { get; set; }

        public string longitudine { get; set; }

        public string telefono { get; set; }

        public string email { get; set; }

        public string web { get; set; }

        public string logo { get; set; }

        public string img_scheda { get; set; }

        public string orari_apertura { get; set; }

        public string nazione { get; set; }

        public string continente { get; set; }

        /// <summary>
        /// A JSON boolean; a missing key leaves it at the default of false.
        /// </summary>
        public bool in_evidenza { get; set; }
        
        /// <summary>
        /// Raw JSON object whose keys are read by whatever code displays it.
        /// </summary>
        public JObject descrizione { get; set; }

        /// <summary>
        /// Null rather than empty when the reply leaves out the key.
        /// </summary>
        public List<ImageModel> gallery { get; set; }

        public ClosureModel periodo_chiusura { get; set; }
        
        public List<SpecialDay> special_days { get; set; }
    }
    
    // ImageModel
    public class ImageModel
    {
        public string path { get; set; }
    }
    
    // ClosureModel
    public class ClosureModel
    {
        public string inizio { get; set; }

        public string fine { get; set; }
    }
    
    // SpecialDay
    public class SpecialDay
    {
        public string giorno { get; set; }

        public string orario { get; set; }
    }

    // EventModel
    public class EventModel
    {
        public int id { get; set; }

        /// <summary>
        /// The title and description are JSON objects rather than strings, so their inner keys are
        /// kept as sent.
        /// </summary>
        public JObject titolo { get; set; }

        public JObject descrizione { get; set; }

        /// <summary>
        /// Date and time come as separate strings, and combining them is left to the code that
        /// reads them.
        /// </summary>
        public string data_evento { get; set; }

        public string ora_evento { get; set; }

        public string costo { get; set; }
        
        public int id_locale { get; set; }

        public string foto_evento { get; set; }
        
        public bool approvato { get; set; }

        public bool in_evidenza { get; set; }

        public bool piu_giorni { get; set; }

        public string data_fine { get; set; }
        
        /// <summary>
        /// A nested object that is null when absent, so readers must check it before reaching
        /// posizione.
        /// </summary>
        public EventInfoModel info_evento { get; set; }
    }
    
    // EventInfoModel
    public class EventInfoModel
    {
        public string luogo { get; set; }

        public string email { get; set; }

        public string telefono { get; set; }

        public string indirizzo { get; set; }

        public string cap { get; set; }
        
        public string comune { get; set; }

        public string regione { get; set; }

        public string nazione { get; set; }

        public string continente { get; set; }
        
        /// <summary>
        /// Coordinates as strings, the same as on ClubModel.
        /// </summary>
        public LocationModel posizione { get; set; }
    }
    
    // LocationModel
    public class LocationModel
    {
        public string latitudine { get; set; }
        
        public string longitudine { get; set; }
    }

    // CouponModel
    public class CouponModel
    {
        public int id { get; set; }

        public string tipo { get; set; }

        public string codice { get; set; }

        /// <summary>
        /// The name and description are JSON objects kept unparsed, like the event title.
        /// </summary>
        public JObject denominazione { get; set; }

        public int qta_per_socio { get; set; }

        public string valido_dal { get; set; }

        public string scade_il { get; set; }

        public JObject descrizione { get; set; }
        
        public int id_locale { get; set; }

        public int usate { get; set; }
    }
    #endregion

}
