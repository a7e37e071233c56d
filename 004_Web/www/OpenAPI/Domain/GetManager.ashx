<%@ WebHandler Language="C#" Class="Web.OpenAPI.Domain.GetManager" %>
