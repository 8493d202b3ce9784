// Espaces de noms que nomment les usings des pages (leurs types sont dans MyDIY).
namespace MyDIY.Services { }
namespace MyDIY.Models { }
namespace MyDIY.Data { }
