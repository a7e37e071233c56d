<%@ WebHandler Language="C#" Class="Web.OpenAPI.Domain.Check" %>
