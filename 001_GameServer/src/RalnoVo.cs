namespace RalnoVo.Converter { }
