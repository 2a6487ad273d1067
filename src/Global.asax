<%@ Application Inherits="GalvaTia.Global" Language="C#" %>
