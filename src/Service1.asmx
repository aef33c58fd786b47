<%@ WebService Language="c#" Codebehind="Service1.cs" Class="QuanoVia.Service1" %>
