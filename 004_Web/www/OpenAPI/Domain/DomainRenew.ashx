<%@ WebHandler Language="C#" Class="Web.OpenAPI.Domain.DomainRenew" %>
